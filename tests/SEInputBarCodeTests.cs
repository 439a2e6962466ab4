using System.Windows.Forms;
using SEInput.BarCode;
using Xunit;

namespace Tests
{
    public class SEInputBarCodeTests
    {
        private const Keys ShiftDown = Keys.ShiftKey | Keys.Shift;

        /// <summary>
        /// Feeds the keys to the checker as KeyDown events after a Reset, and returns what it read.
        /// </summary>
        private static string[] Scan(BarCodeChecker checker, params Keys[] keys)
        {
            string[] retVal = null;
            checker.Reset();
            foreach (Keys key in keys)
                checker.CheckBarCodeForIDAndCheckSum(new KeyEventArgs(key), ref retVal);
            Assert.True(checker.ParsingDone);
            return retVal;
        }

        [Fact]
        public void BarCodeCheckerReadsIDAndCheckSumFromKeyDowns()
        {
            BarCodeChecker checker = new BarCodeChecker();

            // Upper-case letters come with Shift held, as a scanner types them.
            Assert.Equal(new[] { "123", "A7" }, Scan(checker, ShiftDown, Keys.S | Keys.Shift, Keys.OemMinus,
                Keys.D1, Keys.D2, Keys.D3, Keys.OemMinus, ShiftDown, Keys.A | Keys.Shift, Keys.D7, Keys.Return));

            Assert.Equal(new[] { "45", "09" }, Scan(checker, ShiftDown, Keys.OemMinus, Keys.NumPad4, Keys.NumPad5,
                Keys.OemMinus, Keys.NumPad0, Keys.NumPad9, Keys.Return));
        }
    }
}
