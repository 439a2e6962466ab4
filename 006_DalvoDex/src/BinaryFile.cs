using System;

using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using DalvoDex.Base;
using System.IO;

namespace DalvoDex
{
    public class BinaryFile : StorageItem
    {
        private const string DEFAULT_FILE_TYPE = "bin";

        public BinaryFile()
        {
            _defaultFileExtention = DEFAULT_FILE_TYPE;
        }

        protected override void SaveFileProcess(object obj, string path)
        {
            FileStream file = null;

            try
            {
                file = File.Open(path, FileMode.Create, FileAccess.ReadWrite);
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(file, obj);
                file.Close();
            }
            catch (Exception)
            {
                if (file != null)
                {
                    file.Close();
                    file = null;
                }
            }
        }

        protected override object OpenFileProcess(string path, object[] extraData)
        {
            object retValue = null;

            FileStream file = null;

            try
            {
                if (File.Exists(path))
                {
                    file = File.Open(path, FileMode.Open, FileAccess.Read);
                    BinaryFormatter deserializer = new BinaryFormatter();
                    retValue = deserializer.Deserialize(file);
                    file.Close();
                }
            }
            catch (Exception)
            {
                if (file != null)
                {
                    file.Close();
                    file = null;
                }
            }

            return retValue;
        }

    }
}
