/*
 * Reads properties, writes properties and calls methods by name on any object through reflection,
 * on the thread that owns a given control. A worker thread queues the same call to itself with
 * BeginInvoke, then sleeps and polls an exit flag. The UI-thread pass does the reflected work,
 * stores the result in a shared field and raises the flag. Get, Set and InvokeMethod each have
 * their own flags, result field and lock, so the three kinds of call on one instance do not block
 * one another. The reflection helpers match members by the runtime types of the arguments given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BRANORA.ThreadSafeAccess
{
    public class ThreadSafeControl
    {
        #region Private Constants
        /// <summary>
        /// This is the polling interval of the waiting worker. The loop sleeps at least once before
        /// it can see the flag, so each marshalled call costs at least one 10 ms sleep.
        /// </summary>
        private const int THREAD_SLEEP_TIME_MS = 10;
        #endregion

        #region Properties
        /// <summary>
        /// This is the control whose thread runs the work. The DataGridView, TabControl and tab
        /// page collection wrappers cast it back to its concrete control type.
        /// </summary>
        public System.Windows.Forms.Control Invoker
        {
            get { return _enclosingInvoker; }
            set { _enclosingInvoker = value; }
        }

        /// <summary>
        /// The object whose members are reached by reflection, such as a grid's Rows collection; it
        /// may differ from the invoker.
        /// </summary>
        public object Accessor
        {
            get { return _enclosingAccessor; }
        }
        #endregion

        #region Private Fields
        private System.Windows.Forms.Control _enclosingInvoker = null;
        private object _enclosingAccessor = null;
        /// <summary>
        /// Raised by the UI-thread pass of Get and cleared by the waiting worker once it has read
        /// _retValGet.
        /// </summary>
        private bool _shouldExitGet = false;
        /// <summary>
        /// Set by a worker just before it queues its call, telling the UI-thread pass that a caller
        /// is waiting.
        /// </summary>
        private bool _wasGetInvoked = false;
        private bool _shouldExitSet = false;
        private bool _wasSetInvoked = false;
        private bool _shouldExitMethodInvoke = false;
        private bool _wasMethodInvoked = false;
        /// <summary>
        /// Carries the result from the UI-thread pass of Get to the waiting worker; each pass
        /// overwrites it.
        /// </summary>
        private object _retValGet = null;
        private object _retValMethodInvoke = null;
        /// <summary>
        /// One worker pass of each operation at a time: the flags and results above are shared by
        /// every caller of this instance, so a second worker waits until the first has its result.
        /// </summary>
        private readonly object _getPassLock = new object();
        private readonly object _setPassLock = new object();
        private readonly object _methodPassLock = new object();
        #endregion

        #region Private Delegates
        /// <summary>
        /// These signatures match the two-argument public overloads, so new GetDelegate(Get) binds
        /// to the indexed Get and BeginInvoke's argument array lines up with its parameters.
        /// </summary>
        private delegate object GetDelegate(string propertyName, object[] index);
        private delegate object InvokeMethodDelegate(string methodName, params object[] parameters);
        private delegate void SetDelegate(string propertyName, object propertyValue, object[] index);
        #endregion

        #region Constructor
        public ThreadSafeControl(object accessor, System.Windows.Forms.Control invoker)
        {
            // Both checks throw NullReferenceException, so a null accessor or invoker is refused
            // at construction and never reaches the marshalling code.
            if (accessor == null) throw new NullReferenceException("Accessor cannot be null!");
            if (invoker == null) throw new NullReferenceException("Invoker cannot be null!");

            _enclosingAccessor = accessor;
            _enclosingInvoker = invoker;
        }
        #endregion
        #region Public Methods
        public object Get(string propertyName)
        {
            return Get(propertyName, null);
        }

        /// <summary>
        /// From a worker thread this queues a call to itself on the UI thread, then polls until
        /// that call sets the exit flag. On the UI thread it reads the property directly. A failed
        /// read is swallowed and returns null.
        /// </summary>
        public object Get(string propertyName, object[] index)
        {
            if (_enclosingInvoker.InvokeRequired)
            {
                lock (_getPassLock)
                {
                    _wasGetInvoked = true;
                    // The loop queues the call once and then only sleeps. It ends only when the
                    // owning thread has processed the queued Get, so it waits for as long as that
                    // thread's message queue is busy.
                    for (bool callInvoke = false; !_shouldExitGet; )
                    {
                        if (!callInvoke)
                        {
                            callInvoke = true;
                            _enclosingInvoker.BeginInvoke(new GetDelegate(Get), new object[] { propertyName, index });
                        }
                        System.Threading.Thread.Sleep(THREAD_SLEEP_TIME_MS);
                    }
                    // The flag is cleared before returning, so the next worker's loop does not
                    // exit at once.
                    _shouldExitGet = false;
                    return _retValGet;
                }
            }
            else
            {
                try
                {
                    _retValGet = GetUnsafe(propertyName, index);
                }
                catch (Exception) { _retValGet = null; }
                // This releases a worker only when the call came through BeginInvoke. A direct
                // call from the UI thread leaves the flag false. The invoked flag is cleared before
                // the worker is released, so that it cannot wipe the flag of the next worker.
                bool wasGetInvoked = _wasGetInvoked;
                _wasGetInvoked = false;
                _shouldExitGet = wasGetInvoked;
            }

            return _retValGet;
        }

        public void Set(string propertyName, object properyValue)
        {
            Set(propertyName, properyValue, null);
        }

        public void Set(string propertyName, object properyValue, object[] index)
        {
            // Set follows the same handshake as Get but returns nothing, so a failed write is
            // silent.
            if (_enclosingInvoker.InvokeRequired)
            {
                lock (_setPassLock)
                {
                    _wasSetInvoked = true;
                    for (bool callInvoke = false; !_shouldExitSet; )
                    {
                        if (!callInvoke)
                        {
                            callInvoke = true;
                            _enclosingInvoker.BeginInvoke(new SetDelegate(Set), new object[] { propertyName, properyValue, index });
                        }
                        System.Threading.Thread.Sleep(THREAD_SLEEP_TIME_MS);
                    }
                    _shouldExitSet = false;
                    return;
                }
            }
            else
            {
                // Any failure here is dropped, such as a missing property or a null value for a
                // value-type property, and the caller gets no sign of it.
                try { SetUnsafe(propertyName, properyValue, index); }
                catch (Exception) { }
                bool wasSetInvoked = _wasSetInvoked;
                _wasSetInvoked = false;
                _shouldExitSet = wasSetInvoked;
            }
        }

        /// <summary>
        /// Works the same way as Get. When the method cannot be found or it throws, null is
        /// returned.
        /// </summary>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            if (_enclosingInvoker.InvokeRequired)
            {
                lock (_methodPassLock)
                {
                    _wasMethodInvoked = true;
                    for (bool callInvoke = false; !_shouldExitMethodInvoke; )
                    {
                        if (!callInvoke)
                        {
                            callInvoke = true;
                            // The parameters array is passed as one element, so on the UI thread
                            // it arrives intact as the params array rather than spread out.
                            _enclosingInvoker.BeginInvoke(new InvokeMethodDelegate(InvokeMethod), new object[] { methodName, parameters });
                        }
                        System.Threading.Thread.Sleep(THREAD_SLEEP_TIME_MS);
                    }
                    _shouldExitMethodInvoke = false;
                    return _retValMethodInvoke;
                }
            }
            else
            {
                try
                {
                    _retValMethodInvoke = InvokeMethodUnsafe(methodName, parameters);
                }
                catch (Exception) { _retValMethodInvoke = null; }
                bool wasMethodInvoked = _wasMethodInvoked;
                _wasMethodInvoked = false;
                _shouldExitMethodInvoke = wasMethodInvoked;
            }

            return _retValMethodInvoke;
        }

        private object GetUnsafe(string propertyName, object[] index)
        {
            object retVal = null;
            Type type = _enclosingAccessor.GetType();

            List<Type> indexParams = new List<Type>(0);
            if (index != null)
            {
                int x = index.Length;
                for (int i = 0; i < x; i++)
                {
                    // Each index value's runtime type becomes a lookup type, so Get("Item", new
                    // object[] { 2 }) looks for an indexer taking Int32. A null index value throws
                    // here, and Get turns that into null.
                    indexParams.Add(index[i].GetType());
                }
            }

            // Without an index this is an empty type array, which selects a property that takes no
            // parameters.
            PropertyInfo pInfo = type.GetProperty(propertyName, indexParams.ToArray());
            if (pInfo == null) throw new ArgumentException("No such property exists!");

            if (pInfo != null && pInfo.CanRead)
            {
                retVal = pInfo.GetValue(_enclosingAccessor, index);
            }

            return retVal;
        }

        private void SetUnsafe(string propertyName, object propertyValue, object[] index)
        {
            // Null is checked first. For a value-type property such as Color the write is refused,
            // while for a reference type or Nullable<T> it goes ahead.
            if (propertyValue == null && !IsPropertyNullable(propertyName))
                throw new ArgumentException("Property may not be assigned a NULL value!");

            Type type = _enclosingAccessor.GetType();

            List<Type> indexParams = new List<Type>(0);
            if (index != null)
            {
                int x = index.Length;
                for (int i = 0; i < x; i++)
                {
                    indexParams.Add(index[i].GetType());
                }
            }

            PropertyInfo pInfo = type.GetProperty(propertyName, indexParams.ToArray());
            if (pInfo == null) throw new ArgumentException("No such property exists!");

            if (pInfo != null && pInfo.CanWrite)
            {
                pInfo.SetValue(_enclosingAccessor, propertyValue, index);
            }
        }

        private object InvokeMethodUnsafe(string methodName, params object[] parameters)
        {
            Type type = _enclosingAccessor.GetType();

            List<Type> parameterTypes = new List<Type>(0);
            int numParams = parameters != null ? parameters.Length : 0;
            if (numParams > 0)
            {
                for (int i = 0; i < numParams; i++)
                {
                    // A null argument leaves null in the type array, which GetMethod rejects with
                    // ArgumentNullException, so InvokeMethod returns null for such calls.
                    Type paramType = parameters[i] != null ? parameters[i].GetType() : null;
                    parameterTypes.Add(paramType);
                }
            }

            // Matching goes by the runtime argument types, so callers must pass values whose types
            // fit the intended overload, for example String, String, Int32 for Add(string, string,
            // int).
            MethodInfo mInfo = type.GetMethod(methodName, parameterTypes.ToArray());
            if (mInfo == null) throw new Exception("No such method was found matching given name and parameters!");

            parameters = parameters == null ? new object[0] : parameters;
            // A void method such as Clear comes back as null from Invoke.
            return mInfo.Invoke(_enclosingAccessor, parameters);
        }

        private bool IsPropertyNullable(string propertyName)
        {
            Type type = _enclosingAccessor.GetType();
            PropertyInfo pInfo = type.GetProperty(propertyName);
            if (pInfo == null) throw new ArgumentException("No such property exists!");
            Type propType = pInfo.PropertyType;
            // True for reference types and for Nullable<T>: string passes, int fails, int? passes.
            return !propType.IsValueType || Nullable.GetUnderlyingType(propType) != null;
        }
        #endregion
    }
}
