/*
 * Shows the wrapped form, modeless or modal, through TSControl.InvokeMethod, naming the method by
 * string and passing the optional owner as its single argument.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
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
            // The result is unboxed to DialogResult, so a null return throws.
            return (DialogResult)TSControl.InvokeMethod("ShowDialog", null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return (DialogResult)TSControl.InvokeMethod("ShowDialog", owner);
        }
    }
}
