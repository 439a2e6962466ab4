/*
 * Wraps a Button in the shared control accessor and adds one property, which reads and writes the
 * button's UseVisualStyleBackColor by name through TSControl.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEButtonThreadSafeAccess : SEControlThreadSafeAccess
    {
        public bool UseVisualStylesBackColor
        {
            get
            {
                return (bool) TSControl.Get("UseVisualStyleBackColor");
            }

            set
            {
                TSControl.Set("UseVisualStyleBackColor", value);
            }
        }

        public SEButtonThreadSafeAccess(Button button) : base(button)
        { }
    }
}
