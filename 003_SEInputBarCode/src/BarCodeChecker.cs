/*
 * Turns a stream of key events, fed one per call, into an ID and a checksum. Letter, digit and
 * dash keys are gathered as text. A Shift key arms the check, two dashes must then arrive, and
 * Enter splits the text at the dashes and hands back its second and third pieces. All progress
 * lives in private fields between calls, so Reset clears them before a new scan.
 */
using System;
using System.Windows.Forms;

namespace SEInput.BarCode
{
    public class BarCodeChecker
    {
        /// <summary>
        /// Becomes true once an Enter after two counted dashes has filled the result array, and
        /// stays true until Reset.
        /// </summary>
        public bool ParsingDone
        {
            get
            {
                return _parsingFinished;
            }
        }

        public BarCodeChecker()
        {
        }
        public void Reset()
        {
            // reset
            _lastKeyRetrieved = -1;
            _numOfKeysRetreived = 0;
            _didCodeCheckInitialized = false;
            _numOfMarkersArrived = 0;
            _accumulatedText = "";
            _parsingFinished = false;
        }
        // Checks that the barcode where a value is received…
        public bool CheckBarCodeForIDAndCheckSum(KeyEventArgs e, ref String[] retVal)
        {
            Keys KeyDataRecieved = e.KeyCode;
            int KeyDataValue = (int)KeyDataRecieved;
 
            // Only these keys add text; Shift, Enter and all others only drive the state below.
            // Keys.A gives 'A' and D0 gives '0' because their key codes equal the character codes.
            if ((KeyDataRecieved >= Keys.A &&
                    KeyDataRecieved <= Keys.Z) || // letters
                    (KeyDataRecieved >= Keys.D0 &&
                    KeyDataRecieved <= Keys.D9) || // Numbers
                    (KeyDataRecieved >= Keys.NumPad0 &&
                    KeyDataRecieved <= Keys.NumPad9) || // numpad
                    (KeyDataRecieved == Keys.OemMinus))
            {

                // Numpad codes 96 to 105 become the digits '0' to '9'; 189 is replaced by a dash.
                String valChar = Convert.ToChar(KeyDataRecieved >= Keys.NumPad0 ? KeyDataValue - 48 : KeyDataValue).ToString();
                if (KeyDataRecieved == Keys.OemMinus)
                {
                    valChar = "-";
                }
                _accumulatedText += valChar;
            }
            if (_didCodeCheckInitialized == false)
            {
                // are we done ???
                if (_numOfKeysRetreived < _keys.Length)
                {
            
                    // Matching needs one more key after the whole prefix: with a single Shift
                    // entry, the key after Shift sets the initialized flag and is then checked
                    // for dashes and Enter in the same call.
                    if (KeyDataRecieved == _keys[_numOfKeysRetreived])
                    {

                        _numOfKeysRetreived++;

                    }
                    else
                    {
                        // Any non-matching key restarts the prefix match from its first entry.
                        _numOfKeysRetreived = 0;
                    }
                }
                else
                {
                    _didCodeCheckInitialized = true;
                }
 
            }

            if (_didCodeCheckInitialized == true)
            {
                // Dashes beyond the second are still appended to the text but no longer counted.
                if (_numOfMarkersArrived < 2
                        && KeyDataRecieved == Keys.OemMinus)
                {
                    _numOfMarkersArrived++;
                }

                if (_numOfMarkersArrived == 2
                         && KeyDataRecieved == Keys.Return)
                {
                    // Leaving the armed state makes this call return false, so callers read
                    // ParsingDone to tell completion apart. The prefix count is not cleared here,
                    // so without Reset the next key re-arms at once.
                    _didCodeCheckInitialized = false;

                    char[] splitter = { '-' };
                    // Example: the text "AB-123-45" splits into "AB", "123" and "45", giving the
                    // ID "123" and the checksum "45".
                    String[] dataSplitted = _accumulatedText.Split(splitter);

                    var theID = dataSplitted[1];
                    var theChecksum = dataSplitted[2];
                    retVal = new String[]{theID, theChecksum};

                    _parsingFinished = true;

 
                }
            }

            // True while the prefix has been matched and no Enter has yet finished the parse.
            return _didCodeCheckInitialized;
        }

        /// <summary>
        /// Keys that must arrive in this order before dashes and Enter are watched for.
        /// </summary>
        private Keys[] _keys =
        {
            Keys.ShiftKey
        };
        // used for the parsing
        private int _lastKeyRetrieved = -1;
        private int _numOfKeysRetreived = 0;
        private Boolean _didCodeCheckInitialized = false;
        private int _numOfMarkersArrived = 0;
        /// <summary>
        /// Holds every accepted character since the last Reset, including those typed before the
        /// prefix matched.
        /// </summary>
        private string _accumulatedText = "";
 
 
        private bool _parsingFinished = false;





    }
}
