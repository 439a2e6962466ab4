using System;

namespace ObneVia.Connections
{
    /// <summary>
    /// Defines how a <see cref="Connection"/> should behave regarding
    /// parameter input.
    /// <para>
    /// This class is not strictly meaningful, but can be used to
    /// organise some type of (guideline)methodology to construct
    /// objects at runtime involving "special" methods in
    /// <see cref="Connection"/>.
    /// </para>
    /// </summary>
    [Serializable]
    public class ConnectionParams
    {
        /// <summary>
        /// Stays null when the constructor receives null. Parameters and ParameterTypes then both
        /// return null, and Get returns null for every index.
        /// </summary>
        private Object[] _parameters = null;

        private Type[] _paramTypes = null;

        private Type _connectionType = null;

        /// <summary>
        /// Gets the specified parameters for
        /// the instantiation of a connection.
        /// </summary>
        public Object[] Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Gets the list of types of
        /// the specified parameters.
        /// </summary>
        public Type[] ParameterTypes
        {
            get { return _paramTypes; }
        }

        /// <summary>
        /// Gets the specified type of the object to instantiate.
        /// </summary>
        public Type ConnectionType
        {
            get { return _connectionType; }
        }

        /// <summary>
        /// A guideline to indicate if a <see cref="Connection"/> is considered remote (TCP). This usually
        /// leads to remote server-client interface (where the other end is another <see cref="Connection"/>
        /// instanced on another device), instanciating threads, checking for some other issues,
        /// and the end connection expecting another "head connection" to associate witch.
        /// </summary>
        private bool _isRemoteConection = false;

        public bool RemoteConnection
        {
            get { return _isRemoteConection; }
        }

        /// <summary>
        /// Gets the name provided for the parameters identification.
        /// </summary>
        private string _connectionName = null;

        public string Name
        {
            get { return _connectionName; }
        }

        /// <summary>
        /// Constructs object with all parameters.
        /// </summary>
        /// <param name="name">Name for identification of them</param>
        /// <param name="isConcideredRemote">If the parameters will connect with a remote device</param>
        /// <param name="connectionType">The type of the instantiable object</param>
        /// <param name="parameters">Arguments to send to the constructor of the objects
        /// </param>
        public ConnectionParams(string name, bool isConcideredRemote, Type connectionType, Object[] parameters)
        {
            _connectionName = name;
            _connectionType = connectionType;
            _isRemoteConection = isConcideredRemote;

            // The caller's array is stored by reference, not copied. Later changes to it show
            // through Parameters and Get, but ParameterTypes keeps the types captured here.
            _parameters = parameters;

            int max, i;

            // Type information is taken from the runtime values, so the types always line up
            // index-for-index with the parameters.
            if (parameters!=null)
            {
                max = parameters.Length;
                _paramTypes = new Type[max];

                for (i = 0; i < max; ++i)
                {
                    // Each element's runtime type is recorded, not its declared type. A string
                    // passed for an Object parameter records String. A null element makes GetType
                    // throw NullReferenceException, so every parameter must be non-null.
                    _paramTypes[i] = parameters[i].GetType();
                }
            }
        }

        /// <summary>
        /// Gets the value of a specified argument in the parameter list.
        /// </summary>
        /// <param name="index">Index of the argument</param>
        /// <returns>The <see cref="Object"/> value; null if the index is out of range
        /// or if no parameter list has been specified.
        /// </returns>
        public Object Get(int index)
        {
            // Out-of-range or negative indexes return null rather than throwing. A stored null
            // element cannot be told apart from a missing one.
            Object ret = null;

            if (_parameters!=null && _parameters.Length>0 && index>-1 && index<_parameters.Length)
            {
                ret = _parameters[index];
            }

            return ret;
        }
    }
}
