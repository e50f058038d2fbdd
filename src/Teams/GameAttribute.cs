/*
 * A generic observable value that XmlSerializer reads and writes through Value, calling
 * ObjectChanged listeners with the old and new value whenever the value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace LanneNix
{
    [Serializable]
    public class GameAttribute<T>
    {
        private T obj;

        /// <summary>
        /// Listener lists are excluded from XML, so only the value is serialized.
        /// </summary>
        [XmlIgnore]
        public List<ObjectChanged<T>> changeListeners;

        [XmlIgnore]
        public List<ObjectChanged<T>> listCopy;

        public GameAttribute()
        {
            changeListeners = new List<ObjectChanged<T>>();
            changeListeners.Capacity = 5;

            listCopy = new List<ObjectChanged<T>>();
            listCopy.Capacity = 5;
        }

        public virtual  T Value
        {
            get { return this.obj; }
            set {
                T oldValue = this.obj;
                this.obj = value;

                // Notification is skipped only when both values are non-null and Equal, so null to
                // null or any change to or from null still notifies, and the new value is stored
                // first in every case.
                if (oldValue != null && obj != null && obj.Equals(oldValue))
                {
                    return;
                }

                
                // changeListeners may have changed while we are invoking the delegates within,
                // so we invoke the delegates from a copy list instead.
                listCopy.Clear();
                for (int i = 0; i < changeListeners.Count; i++)
                {
                    listCopy.Add(changeListeners[i]);
                }

                for (int i = 0; i < listCopy.Count; i++)
                {
                    ObjectChanged<T> oc = listCopy[i];
                    oc(oldValue, this.obj);
                }
            }
        }

        public void AddObjectListener(ObjectChanged<T> oc)
        {
            changeListeners.Add(oc);
        }

        public void RemoveObjectListener(ObjectChanged<T> oc)
        {
            changeListeners.Remove(oc);
        }
    }
}
