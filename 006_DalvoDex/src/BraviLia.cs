/*
 * Looks up translated strings in a spreadsheet workbook loaded through DBExcel. At construction,
 * the LANGUAGES sheet is read into a map from language name to column number, and the TRANSLATIONS
 * sheet into a map from key to row number. The language map must be built first, because the key
 * map is skipped when no languages were found. The indexer then reads the cell at the key's row
 * and the selected language's column, and returns the key itself whenever a step finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DalvoDex
{
    public class BraviLia : DBExcel
    {
        #region CONSTS

        private const string WS_TRANSLATIONS = "TRANSLATIONS";
        private const string WS_LANGUAGES = "LANGUAGES";

        /// <summary>
        /// A first-column cell that starts with this text ends the scan of either sheet.
        /// </summary>
        private const string EOF = "*/";

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Language name as listed in the LANGUAGES sheet. An empty or unknown name makes every
        /// lookup return its key.
        /// </summary>
        public string SelectedLanguage
        {
            get { return _selectedLanguage; }
            set { _selectedLanguage = value; }
        }
        private string _selectedLanguage = "";

        #endregion

        #region PRIVATE FIELDS

        /// <summary>
        /// Both maps are filled only at construction, so later changes made through SetCell are not
        /// reflected in them.
        /// </summary>
        private Dictionary<string, int> _keyToRowTable = null;
        private Dictionary<string, int> _langToColumnTable = null;

        #endregion


        public BraviLia(System.IO.Stream fileStream)
            : base(fileStream, FileTypes.XLSX)
        {
            DictionaryInit();
        }

        public BraviLia(string filePath)
            : base(filePath, FileTypes.XLSX)
        {
            DictionaryInit();
        }

        private void DictionaryInit()
        {
            UpdateLanguageList();
            UpdateTranslations();
        }

        public string this[string key]
        {
            get { return GetTranslation(key); }
        }

        /// <summary>
        /// Skips row 0 and reads from row 1, with the language name in column 1. The row number
        /// becomes that language's column in TRANSLATIONS: if row 1 holds "English" and row 2
        /// "Italiano", English reads column 1 and Italiano column 2, with keys in column 0. Empty
        /// names and repeated names are skipped but still advance the row, which keeps the mapping
        /// aligned.
        /// </summary>
        private void UpdateLanguageList()
        {
            if (_langToColumnTable == null)
                _langToColumnTable = new Dictionary<string, int>(0);
            _langToColumnTable.Clear();


            int i = 1;
            int rows = GetRowCount(WS_LANGUAGES);
            while (i < rows)
            {
                object firstCell = GetCell(WS_LANGUAGES, i, 0);
                object language = GetCell(WS_LANGUAGES, i, 1);

                if (firstCell != null && firstCell.ToString().StartsWith(EOF))
                    break;

                if (language != null && !string.IsNullOrEmpty(language.ToString()) && !_langToColumnTable.ContainsKey(language.ToString()))
                {
                    _langToColumnTable.Add(language.ToString(), i);
                }
                i++;
            }
        }

        private void UpdateTranslations()
        {
            if (_langToColumnTable == null || _langToColumnTable.Count == 0)
                return;

            if (_keyToRowTable == null)
                _keyToRowTable = new Dictionary<string, int>(0);
            _keyToRowTable.Clear();


            // Starting at -1 and incrementing at the top of the loop lets the continue statements
            // below move on to the next row. Row 0 is scanned too, null cells are passed over, and
            // for a repeated key the first row wins.
            int i = -1;
            int rows = GetRowCount(WS_TRANSLATIONS);

            while (i + 1 < rows)
            {
                i++;
                object keyCell = GetCell(WS_TRANSLATIONS, i, 0);

                if (keyCell != null)
                {
                    string key = keyCell.ToString();

                    //EOF-End Of File
                    if (key.StartsWith(EOF))
                        break;


                    //NOTAZIONE PER COMMENTO
                    if (key.StartsWith("//"))
                        continue;

                    //Alcune volte possono esserci delle righe vuoti
                    if (string.IsNullOrEmpty(key))
                        continue;


                    if (_keyToRowTable.ContainsKey(key))
                        continue;

                    _keyToRowTable.Add(key, i);
                }
            }
        }

        /// <summary>
        /// Each early return hands back the key unchanged: no selected language, an unknown
        /// language, a null or unknown key, or an empty cell. For example, with Italiano mapped to
        /// column 2 and key "HELLO" at row 5, the value comes from TRANSLATIONS cell (5, 2).
        /// </summary>
        private string GetTranslation(string key)
        {
            string value = key;
            string selLang = SelectedLanguage;

            if (string.IsNullOrEmpty(selLang))
                return value;

            // The language check comes before any key lookup. When no languages were found the key
            // map was never created, and this test returns before it would be touched.
            if (!_langToColumnTable.ContainsKey(selLang))
                return value;

            int column = _langToColumnTable[selLang];

            if (key == null || !_keyToRowTable.ContainsKey(key))
                return value;

            int row = _keyToRowTable[key];

            object cell = GetCell(WS_TRANSLATIONS, row, column);

            if (cell == null || string.IsNullOrEmpty(cell.ToString()))
                return value;
            value = cell.ToString();
            return value;
        }

        /// <summary>
        /// Returns a new list of the language names found, not the live map.
        /// </summary>
        public List<string> GetLanguages()
        {
            return _langToColumnTable.Keys.ToList();
        }
    }
}
