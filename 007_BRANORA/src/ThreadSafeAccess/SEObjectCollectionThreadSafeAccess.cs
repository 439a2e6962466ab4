/*
 * Wraps a combo box's Items collection in a ThreadSafeControl built over both the collection and
 * the combo box. It forwards the count, indexing and list edits to that wrapper by member name as
 * strings. Unlike the control wrappers, it holds its own TSControl instead of inheriting one.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEObjectCollectionThreadSafeAccess
    {
        protected ThreadSafeControl TSControl
        {
            get
            {
                return _tsControl;
            }

            set
            {
                _tsControl = value;
            }
        }

        public int Count
        {
            get
            {
                return (int) TSControl.Get("Count");
            }

            set
            {
                TSControl.Set("Count", value);
            }
        }

        /// <summary>
        /// Reads the indexer under its default name Item, with the index as the argument. Any
        /// exception, such as an index out of range, is swallowed and yields null, so callers
        /// cannot tell a failed read from a stored null.
        /// </summary>
        public object this[ int index ]
        {
            get
            {
                object retObject = null;

                try
                {
                    retObject = TSControl.Get("Item", new object[] { index });
                }
                catch (System.Exception)
                { }

                return retObject;
            }
        }


        private ThreadSafeControl _tsControl = null;
        
        public SEObjectCollectionThreadSafeAccess(ComboBox comboBox)
        {
            TSControl = new ThreadSafeControl(comboBox.Items, comboBox);
        }

        public void Add(object value)
        {
            TSControl.InvokeMethod("Add", value);
        }
        
        public void AddRange(object[] items)
        {
            // The array is wrapped in a one-element object[] so that the whole array reaches
            // AddRange as its one argument.
            TSControl.InvokeMethod("AddRange", new object[] { items });
        }

        public void Clear()
        {
            // Null stands for no argument, the same convention as Show() uses for a parameterless
            // method.
            TSControl.InvokeMethod("Clear", null);
        }
        
        public bool Contains(object item)
        {
            return (bool) TSControl.InvokeMethod("Contains", item);
        }
        
        public int IndexOf(object item)
        {
            return (int) TSControl.InvokeMethod("IndexOf", item);
        }

        public void Remove(object value)
        {
            TSControl.InvokeMethod("Remove", value);
        }

        public void RemoveAt(int index)
        {
            TSControl.InvokeMethod("RemoveAt", index);
        }
    }
}
