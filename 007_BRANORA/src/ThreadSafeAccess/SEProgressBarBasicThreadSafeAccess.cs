/*
 * Adds typed access to a ProgressBar's range, value, step and style, plus PerformStep, each routed
 * by name through the inherited TSControl.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SEProgressBarBasicThreadSafeAccess : SEControlThreadSafeAccess
    {
        public SEProgressBarBasicThreadSafeAccess(ProgressBar bar)
            : base(bar)
        {
            // Constructor 
        }

        #region Properties
        public int Minimum
        {
            get { return (int)TSControl.Get("Minimum"); }
            set { TSControl.Set("Minimum", value); }
        }

        public int Maximum
        {
            get { return (int)TSControl.Get("Maximum"); }
            set { TSControl.Set("Maximum", value); }
        }

        public int Value
        {
            get { return (int)TSControl.Get("Value"); }
            set { TSControl.Set("Value", value); }
        }

        public int Step
        {
            get { return (int)TSControl.Get("Step"); }
            set { TSControl.Set("Step", value); }
        }

        public ProgressBarStyle Style
        {
            get { return (ProgressBarStyle)TSControl.Get("Style"); }
            set { TSControl.Set("Style", value); }
        }
        #endregion

        #region Functions
        public void PerformStep()
        {
            // Invokes the bar's PerformStep, which in Windows Forms advances Value by Step. With
            // the default Step of 10 and a range of 0 to 100, ten calls fill the bar, so set Step
            // first if another increment is wanted.
            TSControl.InvokeMethod("PerformStep", null);
        }
        #endregion
    }
}
