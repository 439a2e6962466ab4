/*
 * Stores objects as XML with XmlSerializer, as the StorageItem subclass whose default extension is
 * "xml". Saving serializes by the object's runtime type and rethrows failures after closing the
 * writer. Loading needs the target type as the first extra-data entry, reads through an XmlReader
 * with DTDs prohibited and no resolver, and returns null when reading fails.
 */
using System;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

using DalvoDex.Base;

namespace DalvoDex
{
    public class XmlFile : StorageItem
    {
        private const string DEFAULT_FILE_TYPE = "xml";

        public XmlFile()
        {
            _defaultFileExtention = DEFAULT_FILE_TYPE;
        }

        protected override void SaveFileProcess(object obj, string path)
        {
            TextWriter tw = null;

            try
            {
                // The serializer is built for the runtime type, so a derived object is written
                // with its own members. A null obj throws here, and that exception is rethrown.
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                // A StreamWriter opened on a path creates the file or overwrites an existing one.
                tw = new StreamWriter(path);
                serializer.Serialize(tw, obj);
                tw.Close();
            }
            catch (Exception)
            {
                if (tw != null)
                    tw.Close();
                throw;
            }
        }

        protected override object OpenFileProcess(string path, object[] extraData)
        {
            object retValue = null;
            TextReader tr = null;

            try
            {
                // The target type comes only from extraData[0], which OpenFileAsObject fills with
                // a Type.
                Type objectType = null;
                if (extraData != null && extraData.Length > 0 && extraData[0] != null)
                {
                    objectType = (Type)extraData[0];
                }

                if (File.Exists(path) || objectType != null)
                {
                    XmlSerializer serializer = new XmlSerializer(objectType);
                    tr = new StreamReader(path);
                    // DTDs are refused and no resolver is set, so no external resources are
                    // fetched. A document with a DTD raises an exception, which the catch below
                    // turns into a null result.
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    XmlReader xr = XmlReader.Create(tr, settings);
                    retValue = serializer.Deserialize(xr);
                    tr.Close();
                }
            }
            catch (Exception)
            {
                if (tr != null)
                    tr.Close();
            }

            return retValue;
        }

    
    }
}
