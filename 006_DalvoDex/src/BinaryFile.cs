/*
 * Stores objects in files with the framework's binary formatter, as the StorageItem subclass whose
 * default extension is "bin". Saving creates or truncates the target file, closes the stream on
 * error and lets the error reach the caller. Loading returns null for a missing file and also for
 * any failure while reading, including a type refused by the nested StoredTypesBinder, so callers
 * get null in each of these cases.
 */
using System;
using System.Linq;

using System.Runtime.Serialization;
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
            // Replaces the base "dat" default, and setting FileType can still change it
            // afterwards.
            _defaultFileExtention = DEFAULT_FILE_TYPE;
        }

        protected override void SaveFileProcess(object obj, string path)
        {
            FileStream file = null;

            try
            {
                // FileMode.Create overwrites an existing file, so an error during serialization
                // can leave it truncated or partly written.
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
                // Rethrows with the original stack trace once the stream is closed.
                throw;
            }
        }

        /// <summary>
        /// extraData is not read. The stored type comes from the file itself and is checked by the
        /// binder.
        /// </summary>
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
                    // The binder is set before Deserialize, so each type named in the stream is
                    // checked as it is resolved.
                    deserializer.Binder = new StoredTypesBinder();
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

        /// <summary>
        /// Admits, while loading, only the types that this storage writes: plain values (primitives, strings,
        /// decimals, dates, time spans, GUIDs, enums), arrays and the core library's generic collections of them,
        /// and the storage's own types (this library's and StorageItem's kinds). Any other type refuses the file.
        /// </summary>
        private sealed class StoredTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the type from its assembly-qualified name without throwing. A name that
                // cannot be resolved yields null and is refused in the same way as a type outside
                // the allowed set.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsStoredType(type))
                    throw new SerializationException(typeName + ", " + assemblyName + " is not a stored type.");
                return type;
            }

            /// <summary>
            /// Recurses through array element types and generic arguments. int[] passes via int,
            /// and Dictionary&lt;string, List&lt;int&gt;&gt; passes because both generic types come
            /// from the core library's System.Collections.Generic and all their arguments pass. A
            /// generic type from any other namespace or assembly is judged only by the final check.
            /// </summary>
            private static bool IsStoredType(Type type)
            {
                if (type.IsArray)
                    return IsStoredType(type.GetElementType());
                if (type.IsGenericType && type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
                    return type.GetGenericArguments().All(IsStoredType);
                return type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || type.Assembly == typeof(StorageItem).Assembly || typeof(StorageItem).IsAssignableFrom(type);
            }
        }
    }
}
