/*
 * A boolean value that calls every registered BoolChanged listener with the old and new value on
 * each SetValue, even when the value does not change.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanneNix
{
    [Serializable]
    public class BoolAttribute
    {
        public bool value;

        [XmlIgnore]
        private List<BoolChanged> listeners;

        [XmlIgnore]
        private List<BoolChanged> listenersCopy;

        public BoolAttribute()
        {
            listeners = new List<BoolChanged>();
            listeners.Capacity = 5;
            listenersCopy = new List<BoolChanged>();
            listenersCopy.Capacity = 5;
        }

        public bool GetValue()
        {
            return this.value;
        }

        public void SetValue(bool v)
        {
            bool oldValue = this.value;
            this.value = v;

            // Listeners are copied into listenersCopy first so a callback can add or remove
            // listeners without breaking the loop; a listener removed during dispatch still
            // receives this notification.
            listenersCopy.Clear();
            for (int i = 0; i < listeners.Count; i++)
            {
                listenersCopy.Add(listeners[i]);
            }

            for (int i = 0; i < listenersCopy.Count; i++)
            {
                BoolChanged a = listenersCopy[i];
                a(oldValue, this.value);
            }
        }

        public void AddListener(BoolChanged fc)
        {
            listeners.Add(fc);
        }

        public void RemoveListener(BoolChanged fc)
        {
            listeners.Remove(fc);
        }
    }
}
