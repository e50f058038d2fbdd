/*
 * Holds an int and calls every IntChanged listener with the old and new value on each SetValue,
 * even when the value is unchanged.
 */
using System.Collections.Generic;

namespace LanneNix.Screens
{
    public class IntAttribute
    {
        private int value;
        private List<IntChanged> listeners;

        List<IntChanged> listenersCopy;

        public IntAttribute()
        {
            listeners = new List<IntChanged>();
            listeners.Capacity = 5;
            listenersCopy = new List<IntChanged>();
            listenersCopy.Capacity = 5;
        }

        public int GetValue()
        {
            return this.value;
        }

        public void SetValue(int v)
        {
            int oldValue = this.value;
            this.value = v;

            // Listeners are called from a snapshot, so one that adds or removes listeners during
            // notification does not disturb the loop, and its change applies from the next
            // SetValue.
            listenersCopy.Clear();
            for (int i = 0; i < listeners.Count; i++)
            {
                listenersCopy.Add(listeners[i]);
            }

            for (int i = 0; i < listenersCopy.Count; i++)
            {
                IntChanged a = listenersCopy[i];
                a(oldValue, this.value);
            }
        }

        public void AddListener(IntChanged fc)
        {
            listeners.Add(fc);
        }

        public void RemoveListener(IntChanged fc)
        {
            listeners.Remove(fc);
        }
    }
}
