using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace East.WordTalker.Preferences
{
    /// <summary>
    /// Exposes the values named "Item N" under one subkey as a string list; a removal moves the
    /// later items down, so the names stay 0..Count-1.
    /// </summary>
    public class RegistryValueCollection : IList<string>
    {
        private RegistryValueProvider provider;

        public RegistryValueCollection(string subKey)
        {
            this.provider = new RegistryValueProvider(subKey);
        }

        public string this[int index]
        {
            get
            {
                // A missing index yields an empty string rather than throwing.
                return this.provider.GetValue(string.Format("Item {0}", index), string.Empty);
            }
            set
            {
                this.provider.SetValue<string>(string.Format("Item {0}", index), value);
            }
        }

        public int Count
        {
            get
            {
                using (var key = this.provider.CreateSubKey())
                {
                    // Counts only values named with the "Item " prefix; other values in the same
                    // key are ignored.
                    return key.GetValueNames().Count(e => e.StartsWith("Item "));
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(string item)
        {
            // Writes at index Count, the next free name, since removals leave no gap.
            this.provider.SetValue<string>(string.Format("Item {0}", this.Count), item);
        }

        public void Clear()
        {
            this.provider.Clear();
        }

        public bool Contains(string item)
        {
            return this.Any(value => value == item);
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            foreach (var value in this)
            {
                array[arrayIndex++] = value;
            }
        }

        public IEnumerator<string> GetEnumerator()
        {
            using (var reg = this.provider.CreateSubKey())
            {
                // Names sort by their number, so "Item 2" comes before "Item 10".
                var names = reg.GetValueNames().Where(e => e.StartsWith("Item ")).OrderBy(e => int.Parse(e.Substring("Item ".Length)));
                foreach (var name in names)
                {
                    // The key stays open across yields until enumeration finishes or the
                    // enumerator is disposed.
                    yield return reg.GetValue(name)?.ToString();
                }
            }
        }

        public int IndexOf(string item)
        {
            int index = 0;
            foreach (var value in this)
            {
                if (item == value)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Overwrites the value at index; nothing is shifted.
        /// </summary>
        public void Insert(int index, string item)
        {
            this.provider.SetValue<string>(string.Format("Item {0}", index), item);
        }

        public bool Remove(string item)
        {
            // IndexOf counts by enumeration position, which matches the "Item N" name since the
            // names are contiguous.
            int index = IndexOf(item);
            if (index >= 0)
            {
                this.RemoveAt(index);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deleting a value that does not exist throws from the registry API.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.provider.DeleteValue(string.Format("Item {0}", index));
            // Later items move down one, so no gap is left.
            for (int i = index + 1, count = this.Count; i <= count; i++)
            {
                this[i - 1] = this[i];
                this.provider.DeleteValue(string.Format("Item {0}", i));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
