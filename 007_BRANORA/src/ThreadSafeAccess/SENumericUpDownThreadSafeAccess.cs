/*
 * Extends the general control wrapper with typed access to NumericUpDown settings. Each property
 * sends its member name to the inherited TSControl.Get or Set. The numeric settings come back as
 * decimal, except DecimalPlaces, which is an int, matching the NumericUpDown property types.
 */
using System.Windows.Forms;

namespace BRANORA.ThreadSafeAccess
{
    public class SENumericUpDownThreadSafeAccess : SEControlThreadSafeAccess
    {
        /// <summary>
        /// Passing the NumericUpDown to the base constructor makes it the target of every inherited
        /// and added property.
        /// </summary>
        public SENumericUpDownThreadSafeAccess(NumericUpDown nud)
            : base(nud)
        {
            // Constructor
        }

        #region Properties
        public int DecimalPlaces
        {
            get { return (int)TSControl.Get("DecimalPlaces"); }
            set { TSControl.Set("DecimalPlaces", value); }
        }

        public bool Hexadecimal
        {
            get { return (bool)TSControl.Get("Hexadecimal"); }
            set { TSControl.Set("Hexadecimal", value); }
        }

        public decimal Increment
        {
            get { return (decimal)TSControl.Get("Increment"); }
            set { TSControl.Set("Increment", value); }
        }

        public bool InterceptArrowKeys
        {
            get { return (bool)TSControl.Get("InterceptArrowKeys"); }
            set { TSControl.Set("InterceptArrowKeys", value); }
        }

        public decimal Minimum
        {
            get { return (decimal)TSControl.Get("Minimum"); }
            set { TSControl.Set("Minimum", value); }
        }

        public decimal Maximum
        {
            get { return (decimal)TSControl.Get("Maximum"); }
            set { TSControl.Set("Maximum", value); }
        }

        public bool ThousandsSeparator
        {
            get { return (bool)TSControl.Get("ThousandsSeparator"); }
            set { TSControl.Set("ThousandsSeparator", value); }
        }

        public decimal Value
        {
            // The cast unboxes to decimal, so the object from Get must be a boxed decimal; a boxed
            // int or double would throw InvalidCastException.
            get { return (decimal)TSControl.Get("Value"); }
            set { TSControl.Set("Value", value); }
        }
        #endregion
    }
}
