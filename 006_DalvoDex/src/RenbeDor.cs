/*
 * Keeps user settings as string keys mapped to objects and stores them in a binary file named
 * RenbeDor with the "us" extension inside DataSourcePath. The constructor loads any stored table,
 * and each assignment through the indexer rewrites the whole file through BinaryFile. Reading an
 * unknown key returns null rather than throwing.
 */
using System;
using System.Collections.Generic;


namespace DalvoDex
{
    /// <summary>
    /// Marked serializable so BinaryFile can write the whole object, including both fields.
    /// </summary>
    [Serializable()]
    public class RenbeDor
    {
        public string DataSourcePath
        {
            get { return _dataSourcePath; }
            set { _dataSourcePath = value; }
        }

        const string USER_SETTINGS_FILE_NAME = "RenbeDor";

        private string _dataSourcePath = null;
        private Dictionary<string, object> _dataTable = null;

        /// <summary>
        /// The table is created on first access, and a null key throws from the dictionary.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object retValue = null;

                if (_dataTable == null)
                    _dataTable = new Dictionary<string, object>(0);

                if (_dataTable.ContainsKey(key))
                {
                    retValue = _dataTable[key];
                }

                return retValue;
            }
            set
            {
                if (_dataTable == null)
                    _dataTable = new Dictionary<string, object>(0);

                if (_dataTable.ContainsKey(key))
                {
                    _dataTable[key] = value;
                }
                else
                {
                    _dataTable.Add(key, value);
                }

                // Saves after every assignment, so setting three keys writes the file three times.
                // A failed write reaches the caller after the new value is already in memory.
                SaveUS();
            }
        }


        public RenbeDor(string dataSourcePath)
        {
            _dataSourcePath = dataSourcePath;
            LoadUS();
        }

        #region SAVE/LOAD

        private void SaveUS()
        {
            BinaryFile sf = new BinaryFile();
            sf.FileType = "us";
            // With DataSourcePath "C:\\Data" the file is "C:\\Data\\RenbeDor.us", because
            // GetStoragePath appends ".us".
            sf.SaveObjectToFile(this, _dataSourcePath + "\\" + USER_SETTINGS_FILE_NAME);
        }

        /// <summary>
        /// A missing or unreadable file gives null and leaves the table unset. This runs only from
        /// the constructor, where _dataTable is still null, so the stored table is taken over as it
        /// is; the merge branch matters only when a table already exists.
        /// </summary>
        private void LoadUS()
        {
            BinaryFile sf = new BinaryFile();
            sf.FileType = "us";
            RenbeDor storedSettings = (RenbeDor)sf.OpenFileAsObject(_dataSourcePath + "\\" + USER_SETTINGS_FILE_NAME);
            if (storedSettings != null)
            {
                if (_dataTable != null)
                {
                    foreach (string key in storedSettings._dataTable.Keys)
                    {
                        if (_dataTable.ContainsKey(key))
                        {
                            _dataTable[key] = storedSettings[key];
                        }
                        else
                        {
                            _dataTable.Add(key, storedSettings[key]);
                        }
                    }
                }
                else
                {
                    _dataTable = storedSettings._dataTable;
                }
            }
        }

        #endregion
    }
}
