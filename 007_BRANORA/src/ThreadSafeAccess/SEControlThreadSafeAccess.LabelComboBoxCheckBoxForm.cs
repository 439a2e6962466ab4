using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SELabelThreadSafeAccess : SEControlThreadSafeAccess
    {
        public SELabelThreadSafeAccess(Label label) : base(label)
        { }
    }

    /// <summary>
    /// Adds the list-binding and selection properties that combo boxes expose by name.
    /// </summary>
    public class SEComboBoxThreadSafeAccess : SEControlThreadSafeAccess
    {
        private SEObjectCollectionThreadSafeAccess _tsCollection = null;

        public object DataSource
        {
            get
            {
                return TSControl.Get("DataSource");
            }

            set
            {
                TSControl.Set("DataSource", value);
            }
        }
        

        public string DisplayMember
        {
            get
            {
                return (string) TSControl.Get("DisplayMember");
            }

            set
            {
                TSControl.Set("DisplayMember", value);
            }
        }


        public string ValueMember
        {
            get
            {
                return (string)TSControl.Get("ValueMember");
            }

            set
            {
                TSControl.Set("ValueMember", value);
            }
        }


        public int SelectedIndex
        {
            get
            {
                return (int)TSControl.Get("SelectedIndex");
            }

            set
            {
                TSControl.Set("SelectedIndex", value);
            }
        }


        public object SelectedItem
        {
            get
            {
                return TSControl.Get("SelectedItem");
            }

            set
            {
                TSControl.Set("SelectedItem", value);
            }
        }


        public string SelectedText
        {
            get
            {
                return (string)TSControl.Get("SelectedText");
            }

            set
            {
                TSControl.Set("SelectedText", value);
            }
        }


        public object SelectedValue
        {
            get
            {
                return TSControl.Get("SelectedValue");
            }

            set
            {
                TSControl.Set("SelectedValue", value);
            }
        }


        /// <summary>
        /// Built lazily and cached; Invoker is cast to ComboBox, which holds because only a
        /// ComboBox reaches the base constructor.
        /// </summary>
        public SEObjectCollectionThreadSafeAccess Items
        {
            get
            {
                if (_tsCollection == null)
                {
                    _tsCollection = new SEObjectCollectionThreadSafeAccess((ComboBox) TSControl.Invoker);
                }

                return _tsCollection;
            }
        }


        public SEComboBoxThreadSafeAccess(ComboBox comboBox) : base(comboBox)
        { }
    }

    /// <summary>
    /// Wraps a combo box item collection; calls run on the owning combo box's thread.
    /// </summary>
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

            // Count on an item collection is read-only, so this setter fails when the name is set
            // by reflection.
            set
            {
                TSControl.Set("Count", value);
            }
        }

        /// <summary>
        /// Any failure, such as an index out of range, is swallowed and returns null, so null
        /// cannot tell a missing item from a stored null.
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
            // The array is wrapped in another array so it reaches AddRange as one argument instead
            // of being spread into many.
            TSControl.InvokeMethod("AddRange", new object[] { items });
        }

        public void Clear()
        {
            // Null is passed as the argument list for a method that takes no arguments.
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

    public class SECheckBoxThreadSafeAccess : SEControlThreadSafeAccess
    {
        public bool Checked
        {
            get
            {
                return (bool) TSControl.Get("Checked");
            }

            set
            {
                TSControl.Set("Checked", value);
            }
        }


        public CheckState CheckState
        {
            get
            {
                return (CheckState)TSControl.Get("CheckState");
            }

            set
            {
                TSControl.Set("CheckState", value);
            }
        }


        public SECheckBoxThreadSafeAccess(CheckBox checkBox) : base(checkBox)
        { }
    }

    public class SEFormThreadSafeAccess : SEControlThreadSafeAccess
    {
        public SEFormThreadSafeAccess(Form form) : base(form)
        { }

        public void Show()
        {
            TSControl.InvokeMethod("Show", null);
        }

        public void Show(IWin32Window owner)
        {
            TSControl.InvokeMethod("Show", owner);
        }

        public DialogResult ShowDialog()
        {
            return (DialogResult)TSControl.InvokeMethod("ShowDialog", null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return (DialogResult)TSControl.InvokeMethod("ShowDialog", owner);
        }
    }
}
