/*
 * Two kinds of variable sit behind one interface: a primitive that holds a single value and has no
 * properties, and a dictionary that holds named properties and gives a RefValue built from itself
 * as its value. Storing a variable as a property wraps it in a RefValue, which is how one
 * dictionary holds another.
 */
using System.Collections.Generic;

namespace BehaviorTree
{
    public interface IBVariable
    {
        IBValue GetValue();
        IBValue GetProperty(string name);
        void SetProperty(string name, IBValue value);
        void SetProperty(string name, IBVariable variable);
    }

    /// <summary>
    /// Holds one value and no properties.
    /// </summary>
    public class PrimitiveVariable : IBVariable
    {
        private IBValue value;

        public PrimitiveVariable(IBValue value)
        {
            this.value = value;
        }

        public IBValue GetValue()
        {
            return value;
        }

        /// <summary>
        /// Replaces the held value in place, so every holder of this variable sees the new value.
        /// </summary>
        internal void SetValue(IBValue value)
        {
            this.value = value;
        }

        /// <summary>
        /// Always null, since a primitive has no properties.
        /// </summary>
        public IBValue GetProperty(string name)
        {
            return null;
        }

        /// <summary>
        /// Both property setters discard what they are given.
        /// </summary>
        public void SetProperty(string name, IBValue value)
        {
        }

        public void SetProperty(string name, IBVariable variable)
        {
        }
    }

    /// <summary>
    /// Holds named properties; its value is a reference to itself.
    /// </summary>
    public class DictionaryVariable : IBVariable
    {
        private Dictionary<string, IBValue> properties = new Dictionary<string, IBValue>();

        public IBValue GetValue()
        {
            // Builds a new RefValue on each call.
            return new RefValue(this);
        }

        public IBValue GetProperty(string name)
        {
            IBValue value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, IBValue value)
        {
            // Overwrites any earlier property of the same name.
            properties[name] = value;
        }

        public void SetProperty(string name, IBVariable variable)
        {
            // The variable is stored inside a new RefValue, not as a plain value.
            properties[name] = new RefValue(variable);
        }
    }
}
