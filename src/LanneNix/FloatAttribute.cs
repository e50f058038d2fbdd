namespace LanneNix {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.Serialization;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

  [Serializable()]
  public class FloatAttribute {
    [XmlIgnore]
    private List<FloatChanged> listeners;
    [XmlIgnore]
    private List<FloatChanged> listenersCopy;
    public float value;
    public FloatAttribute() {
      this.listeners = new List<FloatChanged>(); this.listeners.Capacity = 5;
      this.listenersCopy = new List<FloatChanged>(); this.listenersCopy.Capacity = 5;
    }
    public float GetValue() {
      return this.value;
    }
    /// <summary>
    /// Listeners are not called, so they never learn of this change.
    /// </summary>
    public void SetValueNoListeners(float v) {
      this.value = v;
    }
    public void SetValue(float v) {
      // Captured before the write so listeners get both old and new values; they run even when v
      // equals the old value.
      float oldValue = this.value;
      this.value = v;
      // PERFORMANCE_ISSUE
      // we do this to avoid changing the collection size while it is being
      // iterated over. This should only happen when you are using the behavior
			// manager.
				// it is possible that the listeners list is empty. I've experienced this and it may happen
				// for a weapon attribute
				this.listenersCopy.Clear();
				for (int idx = 0; idx < this.listeners.Count; idx++) {
					this.listenersCopy.Add(this.listeners[idx]);
				}
				// A listener added or removed inside a callback only takes effect on the next
				// SetValue; one removed during this loop is still called this time.
				for (int idx = 0; idx < this.listenersCopy.Count; idx++) {
					FloatChanged bc = this.listenersCopy[idx];
					bc(oldValue, this.value);
				}
    }
    /// <summary>
    /// Add a listener of this attribute. When a listener is added, in order to preserve
    /// memory, it will be added to the end of the list
    /// </summary>
    public void AddListener(FloatChanged fc) {
      this.listeners.Add(fc);
    }

    /// <summary>
    /// Removes a listener from this attribute.
    /// </summary>
    public void RemoveListener(FloatChanged fc) {
      this.listeners.Remove(fc);
    }
  }
}
