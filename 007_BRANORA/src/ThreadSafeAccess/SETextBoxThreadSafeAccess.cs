/*
 * Adds typed access to a TextBox's Multiline, MaxLength, Lines and SelectionStart, plus
 * ScrollToCaret, on top of the general control wrapper. SETextBox.TSAccess builds one of these for
 * itself.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SETextBoxThreadSafeAccess : SEControlThreadSafeAccess
    {
        public SETextBoxThreadSafeAccess(TextBox textBox)
            : base(textBox)
        {
            // Constructor 
        }

        #region Properties
        public bool Multiline
        {
            get { return (bool)TSControl.Get("Multiline"); }
            set { TSControl.Set("Multiline", value); }
        }

        public int MaxLength
        {
            get { return (int)TSControl.Get("MaxLength"); }
            set { TSControl.Set("MaxLength", value); }
        }

        public string[] Lines
        {
            get { return (string[])TSControl.Get("Lines"); }
            set { TSControl.Set("Lines", value); }
        }

        public int SelectionStart
        {
            get { return (int)TSControl.Get("SelectionStart"); }
            set { TSControl.Set("SelectionStart", value); }
        }
        #endregion

        #region Functions
        public void ScrollToCaret()
        {
            // Set SelectionStart before this call, for example to the text length, so the caret
            // moves there first and the box scrolls to that point.
            TSControl.InvokeMethod("ScrollToCaret", null);
        }
        #endregion
    }
}
