/*
 * Exposes a check box's Checked and CheckState through the inherited TSControl, which names each
 * property by a string.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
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
                // The cast unboxes the returned object, so a null or a value of another type
                // throws instead of yielding a default.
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
}
