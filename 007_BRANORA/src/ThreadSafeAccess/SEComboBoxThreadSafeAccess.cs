/*
 * Exposes a combo box's data-binding and selection properties through the inherited TSControl,
 * reading or writing each by its property name as a string, and hands out a wrapper for its Items
 * collection. Getters of value types unbox the returned object, so a null result throws; the
 * object and string getters pass a null on.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEComboBoxThreadSafeAccess : SEControlThreadSafeAccess
    {
        /// <summary>
        /// Created on the first read of Items and reused afterwards, so later reads share this one
        /// collection wrapper.
        /// </summary>
        private SEObjectCollectionThreadSafeAccess _tsCollection = null;

        /// <summary>
        /// DataSource, SelectedItem and SelectedValue return the object uncast, so no unboxing
        /// error can arise in these getters.
        /// </summary>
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


        public SEObjectCollectionThreadSafeAccess Items
        {
            get
            {
                if (_tsCollection == null)
                {
                    // The cast assumes TSControl.Invoker is a ComboBox and throws
                    // InvalidCastException otherwise; the collection wrapper is then built over
                    // that same control.
                    _tsCollection = new SEObjectCollectionThreadSafeAccess((ComboBox) TSControl.Invoker);
                }

                return _tsCollection;
            }
        }


        public SEComboBoxThreadSafeAccess(ComboBox comboBox) : base(comboBox)
        { }
    }
}
