/*
 * Gives subclasses one way to save an object to a file and load it back, either through a Windows
 * save or open dialog or from a given path. Every public save and load entry point first passes
 * the path through GetStoragePath, which appends the FileType extension. It then hands off to the
 * virtual SaveFileProcess or OpenFileProcess, which do nothing here and carry the real file format
 * in subclasses. The two dialogs are created on first use and kept in fields, and their title,
 * filter and default extension are refreshed on each call. GetObjectData and the
 * (SerializationInfo, StreamingContext) constructor copy public fields and properties by name
 * through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

using System.Windows.Forms;

namespace DalvoDex.Base
{
    [Serializable()]
    public class StorageItem
    {
        #region BINDING

        /// <summary>
        /// A null binder makes InvokeMember use the default reflection binder.
        /// </summary>
        protected const Binder MEMBER_BINDER_DEFAULT = null;

        protected const string STRING_EMPTY = "";
        protected const string STRING_DOT = ".";

        private const string DEFAULT_FILE_TYPE = "dat";
        private const string DATA_SOURCE_FILE_EXT_CONNECTOR = "|";
        private const string DATA_SOURCE_FILE_EXT_WILDCARD = "*";


        /// <summary>
        /// With both field and property flags set, one InvokeMember call reads a public instance
        /// member by name, whether that name is a field or a property.
        /// </summary>
        private static BindingFlags _memberBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.GetProperty;
        /// <summary>
        /// Write counterpart of the read flags, used by the deserializing constructor.
        /// </summary>
        private static BindingFlags _memberSetBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField | BindingFlags.SetProperty;

        #endregion


        public string FileType
        {
            get { return _defaultFileExtention; }
            set { _defaultFileExtention = value; }
        }
        /// <summary>
        /// Holds the extension without a dot. Subclasses overwrite it in their constructors, and
        /// the dialogs and GetStoragePath prepend the dot, so "dat" becomes ".dat".
        /// </summary>
        protected string _defaultFileExtention = DEFAULT_FILE_TYPE;

        /// <summary>
        /// Shared empty argument list passed to InvokeMember for each member read in GetObjectData.
        /// </summary>
        private object[] _memberArgs = new object[0];
        private OpenFileDialog _ofd = null;
        private SaveFileDialog _sfd = null;

        public StorageItem()
        {
        }

        /// <summary>
        /// For each public field, and each public property with a public setter, reads the value
        /// stored under the member's name and writes it back through reflection. A missing name or
        /// a failed write ends the whole load with a SerializationException whose message is the
        /// member name and whose inner exception is the cause.
        /// </summary>
        public StorageItem(SerializationInfo info, StreamingContext ctxt)
            : this()
        {
            Type thisType = this.GetType();
            MemberInfo[] members = thisType.GetMembers();
            int mLen = members.Length;
            for (int i = 0; i < mLen; i++)
            {
                MemberInfo member = members[i];
                MemberTypes tMemberType = member.MemberType;

                // Properties without a public setter are skipped because they cannot be written.
                // GetObjectData still stores them, so their stored values are ignored on load.
                if (tMemberType == MemberTypes.Field || (tMemberType == MemberTypes.Property && ((PropertyInfo)member).GetSetMethod() != null))
                {
                    try
                    {
                        string name = member.Name;

                        object value = info.GetValue(name, typeof(object));
                        thisType.InvokeMember(name, _memberSetBindingFlags, MEMBER_BINDER_DEFAULT, this, new object[] { value });
                    }
                    catch (Exception ex) { throw new SerializationException(member.Name, ex); }
                }
            }
        }

        #region UI
        private void SetupSaveDialog()
        {
            _sfd = new SaveFileDialog();
            _sfd.AddExtension = true;
            _sfd.AutoUpgradeEnabled = true;
            _sfd.InitialDirectory = Application.LocalUserAppDataPath;
            _sfd.ValidateNames = true;
        }

        private void SetupOpenDialog()
        {
            _ofd = new OpenFileDialog();
            _ofd.AddExtension = true;
            _ofd.AutoUpgradeEnabled = true;
            _ofd.InitialDirectory = Application.LocalUserAppDataPath;
            _ofd.ValidateNames = true;
        }

        /// <summary>
        /// Creates the dialog on first use, then refreshes DefaultExt, Title and Filter on every
        /// call because FileType can change between calls. The filter uses the
        /// "description|pattern" form: description "Settings" with FileType "bin" gives
        /// "Settings|*.bin".
        /// </summary>
        private DialogResult ShowSaveFileDialog(string title, string fileTypeDescription)
        {
            if (_sfd == null)
                SetupSaveDialog();

            _sfd.DefaultExt = STRING_DOT + FileType;
            _sfd.Title = title;
            _sfd.Filter = fileTypeDescription + DATA_SOURCE_FILE_EXT_CONNECTOR + DATA_SOURCE_FILE_EXT_WILDCARD + STRING_DOT + FileType;

            return _sfd.ShowDialog();
        }

        /// <summary>
        /// Same flow as ShowSaveFileDialog, for the open dialog, with the filter built the same
        /// way.
        /// </summary>
        private DialogResult ShowOpenFileDialog(string title, string fileTypeDescription)
        {
            if (_ofd == null)
                SetupOpenDialog();

            _ofd.DefaultExt = STRING_DOT + FileType;
            _ofd.Title = title;
            _ofd.Filter = fileTypeDescription + DATA_SOURCE_FILE_EXT_CONNECTOR + DATA_SOURCE_FILE_EXT_WILDCARD + STRING_DOT + FileType;

            return _ofd.ShowDialog();
        }

        #endregion
        /// <summary>
        /// Returns "" for null or empty input. Otherwise it appends "." + FileType when that text
        /// is not found, so with FileType "bin" the path "C:\\data\\save" becomes
        /// "C:\\data\\save.bin". The test looks for the extension anywhere in the path, so
        /// "save.bin.old" is returned unchanged.
        /// </summary>
        private string GetStoragePath(string originalPath)
        {
            string retValue = STRING_EMPTY;
            if (!string.IsNullOrEmpty(originalPath))
            {
                string extention = STRING_DOT + FileType;
                if (!originalPath.Contains(extention))
                {
                    originalPath += extention;
                }
                retValue = originalPath;
            }

            return retValue;
        }

        #region FILE PROCESSING

        /// <summary>
        /// Hook for the actual write. This base version writes nothing, so saving through a plain
        /// StorageItem has no effect.
        /// </summary>
        protected virtual void SaveFileProcess(object obj, string path)
        { }

        /// <summary>
        /// Hook for the actual read. extraData may be null or may hold a Type in its first slot;
        /// this base version returns null.
        /// </summary>
        protected virtual object OpenFileProcess(string path, object[] extraData)
        {
            return null;
        }
        #endregion

        #region SAVE/LOAD

        /// <summary>
        /// Only an OK result, together with a non-null obj and a non-empty chosen file name, leads
        /// to a write. Cancel or any other result returns without doing anything, and exceptions
        /// thrown by SaveFileProcess reach the caller.
        /// </summary>
        public void SaveObjectToFile(object obj, string title, string fileTypeDescription)
        {
            DialogResult result = ShowSaveFileDialog(title, fileTypeDescription);
            string usedPath;

            switch (result)
            {
                case DialogResult.OK:
                    usedPath = STRING_EMPTY;
                    if (obj != null && !string.IsNullOrEmpty(_sfd.FileName))
                    {
                        usedPath = GetStoragePath(_sfd.FileName);
                        if (!string.IsNullOrEmpty(usedPath))
                        {
                            SaveFileProcess(obj, usedPath);
                        }
                    }
                    break;

                case DialogResult.Cancel:
                default:
                    break;
            }
        }

        /// <summary>
        /// Saves without a dialog and ignores a null or empty path. obj is handed on unchecked, so
        /// a null obj is left to SaveFileProcess to handle.
        /// </summary>
        public void SaveObjectToFile(object obj, string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                string usedPath = STRING_EMPTY;
                usedPath = GetStoragePath(filePath);
                if (!string.IsNullOrEmpty(usedPath))
                {
                    SaveFileProcess(obj, usedPath);
                }
            }
        }

        /// <summary>
        /// Dialog load with no type hint, so OpenFileProcess receives null extra data.
        /// </summary>
        public object OpenFileAsObject(string title, string fileTypeDescription)
        {
            return OpenFileAsObject(title, fileTypeDescription, null);
        }

        /// <summary>
        /// Returns null on Cancel, on an empty chosen name, or when OpenFileProcess returns null. A
        /// non-null typeOfObjectToLoad becomes the single element of the extra-data array.
        /// </summary>
        public object OpenFileAsObject(string title, string fileTypeDescription, Type typeOfObjectToLoad)
        {
            object retValue = null;

            DialogResult result = ShowOpenFileDialog(title, fileTypeDescription);
            string usedPath;

            switch (result)
            {
                case DialogResult.OK:
                    usedPath = STRING_EMPTY;
                    if (!string.IsNullOrEmpty(_ofd.FileName))
                    {
                        usedPath = GetStoragePath(_ofd.FileName);
                        if (!string.IsNullOrEmpty(usedPath))
                        {
                            object[] extraArgs = null;
                            if (typeOfObjectToLoad != null)
                            {
                                extraArgs = new object[]{typeOfObjectToLoad};
                            }
                            retValue = OpenFileProcess(usedPath, extraArgs);
                        }

                    }
                    break;

                case DialogResult.Cancel:
                default:
                    break;
            }


            return retValue;
        }

        /// <summary>
        /// Loads without a dialog, and null or empty paths return null. The extra data here always
        /// holds this storage object's own runtime type, such as XmlFile for an XmlFile instance.
        /// </summary>
        public object OpenFileAsObject(string filePath)
        {
            object retValue = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                filePath = GetStoragePath(filePath);
                if (!string.IsNullOrEmpty(filePath))
                {
                    Type refType = this.GetType();

                    object[] extraArgs = new object[] { refType };
                    retValue = OpenFileProcess(filePath, extraArgs);
                }
            }
            return retValue;
        }

        #endregion

        #region SERIALIZATION

        /// <summary>
        /// Writes every public field and property to info under its member name, reading each one
        /// through InvokeMember. The deserializing constructor reads the same names back, so
        /// renaming a public member makes earlier stored data fail to load with a
        /// SerializationException. Any read failure is wrapped in a SerializationException named
        /// after the member.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            Type thisType = this.GetType();
            MemberInfo[] members = thisType.GetMembers();
            int mLen = members.Length;
            for (int i = 0; i < mLen; i++)
            {
                MemberInfo member = members[i];
                MemberTypes tMemberType = member.MemberType;

                if (tMemberType == MemberTypes.Field || tMemberType == MemberTypes.Property)
                {
                    try
                    {
                        string name = member.Name;
                        object value = thisType.InvokeMember(name, _memberBindingFlags, MEMBER_BINDER_DEFAULT, this, _memberArgs);
                        info.AddValue(name, value);
                    }
                    catch (Exception ex) { throw new SerializationException(member.Name, ex); }
                }
            }
        }
        #endregion

    }
}
