using System;
using System.Threading;
using System.Globalization;
using BellaZa.Debug;

namespace BellaZa.Common
{
    /// <summary>
    /// This class allows us to run a function from within it's own thread.
    /// This is VERY durful when dealing with SE IO classes as these tend to block.
    /// By running these functions from within their own threads we are able to keep our UI responsive as well as
    /// put a definable upper limit on how long such blocking calls will stop the flow of our main applications runtime
    /// requirements.
    /// 
    ///        using System.Windows.Forms.Timer may seem to be a better solution for this (as they can run on their own threads
    /// and include hooks to allow for the user to specify intervals between when the callback function is called), however this 
    /// timer class does not allow us to try and block, on demand, until our desired function has run its course.
    /// 
    /// The features of this class are as follows (the 2 default constructors use the defaults indicated for unspecified 
    /// parameters marked with an *
    ///      *Functions can be run repeatedly with a 'tick' time between runs of 
    ///                                         (0 = no tick time, 
    ///                                         (1 to UINT.MAX = delay of specified number of ms.
    ///                                         The user can also specify how many iterations to perform if other than infinite.
    ///      *A per-run sleep duration can be specified to help minimize CPU usage (Utilizes Thread.Sleep)
    ///      *A worker thread can be created as a background thread or a foreground thread.
    ///      *A worker thread can be created and start running now or allowed to be started with a Start method call.
    ///      *A worker thread can be created to start to run its worker function or just be put into a paused state to wait
    ///             until the Unpause method is called to allow its listed function to runs its designated iterations.
    ///      *It also provides the ability to create worker threads that take parameters to pass to them.
    ///      
    ///   The 'Tick' parameter is the time to wait after the function call has completed before starting up a function call
    /// again.  By default this value is 0 so this basically means that the code in the function will be ran continuously as 
    /// fast as it can be run, in the thread, until the allocated number of iterations is reached or the user stops/terminates 
    /// the thread in question. This is very useful when such a thread needs to be blocking on some resource waiting until
    /// some event occurs that's related to the device on the resource (of which we don't know when it will happen).
    ///
    /// </summary>
    public class SEThread
    {
        /// <summary>
        /// Constant for specifying to never end this thread on its own.
        /// </summary>
        public const uint ITERATION_INFINITE = 0;

        /// <summary>
        /// Constant for specifying no 'Tick' delay between iterations.  Each iteration is performed as soon
        /// as the last one is completed or a time is passed into the constructor.
        /// </summary>
        public const uint TICK_TIME_NONE = 0;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will not be started right away but
        /// will need to be started manually using the Start method. Normally used when you want to wait until
        /// you are able to modify the threads properties.
        /// </summary>
        public const bool START_PAUSED = true;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will be started right away.
        /// </summary>
        public const bool START_RUNNING = false;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will be started right away.
        /// </summary>
        public const bool RUN_NOW = true;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will be NOT started right away and will
        /// have to manually started up.
        /// </summary>
        public const bool RUN_ON_DEMAND = false;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will be set as a background thread which means its
        /// termination will be driven from its parent (foreground) thread it is created in, most likely the main 'Application'
        /// thread its created within, by calling the 'exit' method.
        /// </summary>
        public const bool PRIORITY_BACKGROUND = true;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will be set as a foreground thread which means its
        /// termination will be driven from within itself.
        /// </summary>
        public const bool PRIORITY_FOREGROUND = false;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will be paused at the start.
        /// </summary>
        public const bool THREAD_PAUSE = true;

        /// <summary>
        /// When this parameter is passed to the constructor the thread will run right away. {Or at least be allowed to run}
        /// </summary>
        public const bool THREAD_RESUME = false;

        /// <summary>
        /// Defines a protype for a thread function callback.
        /// </summary>
        public delegate void ThreadFunctionCallBack();

        /// <summary>
        /// Defines a protype for a thread function callback with parameters.
        /// </summary>
        /// <param name="data"></param>
        public delegate void ThreadFunctionCallBackParams(params object[] data);

        /// <summary>
        /// Internal instance of the .net thread class so that its exposed functionality can be readily accessed.
        /// </summary>
        public System.Threading.Thread Thread
        {
            get
            {
                return (_thread);
            }
        }

        /// <summary>
        /// Gets or sets the stop flag for the thread.  Setting the stop
        /// flag to 'true' will cause the thread to terminate.
        /// </summary>
        public bool Stop
        {
            get
            {
                bool result;
                // The same lock guards every flag and counter, so a worker read never sees half of
                // a caller's change.
                lock (this)
                {
                    result = _shouldThreadStop;
                }
                return (result);
            }
            set
            {
                lock (this)
                {
                    // The worker only tests this at the top of each loop pass, so a callback that
                    // is running, or a wait on the pause event, finishes before the thread exits.
                    _shouldThreadStop = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the pause flag for the thread.  Setting the pause
        /// flag to 'true' will cause the thread to pause until it is
        /// set to 'false'.  Setting it to 'false' from 'true' {Un-Pausing}
        /// will fire off the threads iterations and number of same.
        /// </summary>
        public bool Pause
        {
            get
            {
                bool result;
                lock (this)
                {
                    result = _shouldThreadPause;
                }
                return (result);
            }
            set
            {
                lock (this)
                {
                    // The flag is set before the event, so a worker woken by Set sees the lowered
                    // flag on its next check.
                    _shouldThreadPause = value;
                    // Only lowering the flag signals; raising it takes effect when the worker next
                    // reaches its pause check.
                    if (!_shouldThreadPause)
                    {
                        // Before the worker thread starts, the pause event is still null, so Set
                        // throws and is swallowed; the lowered flag alone lets the worker run once
                        // it starts.
                        try
                        {
                            _notifyPause.Set();
                        }
                        catch (Exception)
                        {
                            // just in case something goes wrong, but should not happen?
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the tick time in 'inter-iteration' when the thread is loaded with a function to run
        /// repeatedly at a pre-defined delay between iterations.  100 ms is typical for iterations to determinate
        /// when a particular state has changed, such as checking for an open com port on a taken resource has 
        /// closed up and freed up so that conversation with the device can be restarted.
        /// </summary>
        public uint TickTime
        {
            get
            {
                uint result;
                lock (this)
                {
                    result = _tickTime;
                }
                return (result);
            }
            // A change is picked up at the next tick wait; a wait already under way keeps its old
            // length.
            set
            {
                lock (this)
                {
                    _tickTime = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of iterations to perform the thread if this thread has been given a
        /// function with which to call.  Setting it also resets the count of iterations left to do.
        /// </summary>
        public uint Iterations
        {
            get
            {
                uint result;
                lock (this)
                {
                    result = _numOfIterations;
                }
                return (result);
            }
            set
            {
                lock (this)
                {
                    // Zero means ITERATION_INFINITE, so the remaining count never runs down.
                    _numOfIterations = value;
                    // The remaining count is restarted, so setting this property while paused on a
                    // finished run lets the same number run again after unpausing. For example,
                    // Iterations = 3 with Pause = false gives three more calls.
                    _iterationsLeft = _numOfIterations;
                }
            }
        }

        //****************************************************************************************
        //                  Class instance variables
        //****************************************************************************************
        /// <summary>
        /// Internal .net thread instance.  Allows us to start our function up in the context of its own thread.
        /// </summary>
        private System.Threading.Thread _thread = null;

        /// <summary>
        /// Stops the thread when it reaches its execution point where it will test its state.
        /// </summary>
        private bool _shouldThreadStop = false;

        /// <summary>
        /// Pauses the thread when it reaches its execution point where it will test its state.
        /// </summary>
        private bool _shouldThreadPause = false;

        /// <summary>
        /// .net function protype delegate instance.
        /// </summary>
        private ThreadFunctionCallBack _callBack = null;

        /// <summary>
        /// .net function protype delegate instance.
        /// </summary>
        private ThreadFunctionCallBackParams _callBackWithParams = null;

        /// <summary>
        /// A list of the method parameter passed in.
        /// </summary>
        private object[] _callBackParams = null;

        /// <summary>
        /// A list of the method type indentifiers from the the parameter passed in.
        /// </summary>
        private Type[] _callBackParamTypes = null;

        /// <summary>
        /// Time delay [In milliseconds] to wait after each thread iteration has completed.
        /// </summary>
        private uint _tickTime = 0;

        /// <summary>
        /// Number of iterations to pass over the iterated function (callback) passed into the constructor.
        /// </summary>
        private uint _numOfIterations = 0;

        /// <summary>
        /// How many iterations of the iterated function (callback) passed into the constructor are left?
        /// </summary>
        private uint _iterationsLeft = 0;

        /// <summary>
        /// .net Event Handle used to wait out the tick time between iterations.
        /// </summary>
        private ManualResetEvent _notifyTick = null;

        /// <summary>
        /// .net Event Handle to block the thread by use when the pause flag is passed in.
        /// The function will block until the pause flag is lowered allowing this Event.
        /// </summary>
        private ManualResetEvent _notifyPause = null;

        /// <summary>
        /// How long to put the thread to sleep for during its execution.
        /// </summary>
        private int _sleepDuration = 0;

        //****************************************************************************************
        //                  Class methods & accessors
        //****************************************************************************************
        /// <summary>
        ///  Constructor which can be used to create a thread with a function to call with no parameters.
        ///  Constructor is overloaded for multiple uses.
        /// </summary>
        /// <param name="name">Name to give the thread</param>
        /// <param name="callBack">Function to call from within the thread</param>
        /// <param name="sleepDuration">Amount of time to sleep in each instance when the thread 'loops'. Helps with reducing CPU usage.</param>
        /// <param name="tickTime">Amount of time to wait between each iteration, [Default = TICK_TIME_NONE]</param>
        /// <param name="iterations">How many times to loop the call back function, [Default = ITERATION_INFINITE]</param>
        /// <param name="background">Is this thread to run in the foreground or the background? [Default = PRIORITY_BACKGROUND]</param>
        /// <param name="runNow">Should the thread be started when we're done constructing it? [Default = RUN_NOW]</param>
        /// <param name="paused">Should the thread start out paused? [Default = THREAD_RESUME]</param>
        public SEThread(string name, ThreadFunctionCallBack callBack, int sleepDuration, uint tickTime = TICK_TIME_NONE, uint iterations = ITERATION_INFINITE, bool background = PRIORITY_BACKGROUND,
                        bool runNow = RUN_NOW, bool paused = THREAD_RESUME)
        {
            // Both constructors build the thread here but start it only when runNow is true, so
            // every field below is set before ThreadFunc can read it.
            _thread = new System.Threading.Thread(new ThreadStart(ThreadFunc));
            // Every worker uses the en-US culture, whatever the host's culture is, so number and
            // date text built inside the callback stays the same on every machine.
            _thread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            _sleepDuration = sleepDuration;
            _callBack = callBack;
            _callBackParams = null;
            _callBackParamTypes = Type.EmptyTypes;
            // A null or empty name leaves the thread with an empty name.
            _thread.Name = ((name != null) && (name.Length > 0)) ? name : "";
            _tickTime = tickTime;
            // This goes through the property so the remaining count is set up together with the
            // total.
            Iterations = iterations;

            _thread.IsBackground = background;
            // With paused true, the first loop pass blocks on the pause event until Pause is set
            // to false.
            _shouldThreadPause = paused;
            _shouldThreadStop = false;

            if (runNow)
                _thread.Start();
        }

        /// <summary>
        ///  Constructor which can be used to create a thread with a function to call with parameters.
        ///  Constructor is overloaded for multiple uses.
        /// </summary>
        /// <param name="name">Name to give the thread</param>
        /// <param name="callBack">Function to call from within the thread</param>
        /// <param name="paramList">List of parameters to pass into the function to call from the thread</param>
        /// <param name="sleepDuration">Amount of time to sleep in each instance when the thread 'loops'. Helps with reducing CPU usage.</param>
        /// <param name="tickTime">Amount of time to wait between each run of the method {call back}, [Default = TICK_TIME_NONE]</param>
        /// <param name="iterations">How many times to loop the call back function, [Default = ITERATION_INFINITE]</param>
        /// <param name="background">Is this thread to run in the foreground or the background? [Default = PRIORITY_BACKGROUND]</param>
        /// <param name="runNow">Should the thread be started when we're done constructing it? [Default = RUN_NOW]</param>
        /// <param name="paused">Should the thread start out paused? [Default = THREAD_RESUME]</param>
        public SEThread(string name, ThreadFunctionCallBackParams callBack, object[] paramList, int sleepDuration, uint tickTime = TICK_TIME_NONE, uint iterations = ITERATION_INFINITE, bool background = PRIORITY_BACKGROUND,
                        bool runNow = RUN_NOW, bool paused = THREAD_RESUME)
        {
            // The thread starts only after the callback, parameters and flags below are set.
            _thread = new System.Threading.Thread(new ThreadStart(ThreadFunc));
            _thread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            _sleepDuration = sleepDuration;
            _callBackWithParams = callBack;
            _callBackParams = paramList;
            // A null list is passed on to the callback as null; the type table is then empty.
            if (_callBackParams != null)
            {
                int paramCount = _callBackParams.Length;
                _callBackParamTypes = new Type[paramCount];
                for (int i = 0; i < paramCount; ++i)
                {
                    // A null entry in paramList throws here, in the constructor, before any thread
                    // starts.
                    _callBackParamTypes[i] = _callBackParams[i].GetType();
                }
            }
            else
            {
                _callBackParamTypes = Type.EmptyTypes;
            }

            _thread.Name = ((name != null) && (name.Length > 0)) ? name : "";
            _tickTime = tickTime;
            Iterations = iterations;
            _thread.IsBackground = background;
            _shouldThreadPause = paused;
            _shouldThreadStop = false;

            if (runNow)
                _thread.Start();
        }

        /// <summary>
        /// Terminates the thread.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Lowering the pause flag first wakes a worker blocked on the pause event, so it
                // can see the stop flag.
                Pause = false;
                Stop = true;
                // Thread.Abort is not supported outside .NET Framework and throws there; the catch
                // swallows that, and the stop flag set above still ends the loop at its next
                // check.
                _thread.Abort();
            }
            catch (Exception)
            {
            }
            finally
            {
                // After this, any further call that uses the thread, such as Interrupt or a second
                // Dispose, meets a null reference.
                _thread = null;
            }
        }

        /// <summary>
        /// Allow us to interupt a thread that is sleeping.
        /// </summary>
        public void Interrupt()
        {
            // A worker that is already paused is left alone, and no second interrupt is queued.
            if (Pause)
                return;

            Pause = true;
            // This wakes the worker from a sleep or wait; ThreadFunc catches the interrupt and
            // stays paused until Pause is set to false.
            _thread.Interrupt();
        }

        //****************************************************************************************
        //                  Thread business logic
        //****************************************************************************************
        /// <summary>
        /// The actual thread code.  Responsible for loop controls and function calls.
        /// </summary>
        private void ThreadFunc()
        {
            // The events are created on the worker itself, so they exist only once the thread has
            // started.
            _notifyTick = new ManualResetEvent(false);
            _notifyPause = new ManualResetEvent(false);
            try
            {
                // The stop flag is read directly here, not through the locked Stop property.
                while (!_shouldThreadStop)
                {
                    try
                    {
                        // First we check if there is to be a tick delay, this is the amount of time to wait in between each iteration
                        // such that we don't have every iteration firing all at once with no delay between them, this can be VERY 
                        // CPU intesive.  This brief pause will help with that.
                        if (TickTime != TICK_TIME_NONE)
                        {
                            try
                            {
                                _notifyTick.Reset();
                                // Nothing ever sets the tick event, so this wait always lasts the
                                // full tick time. WaitOne returns false on timeout and does not
                                // throw. For example, TickTime = 100 puts about 100 ms between
                                // calls, plus the sleep duration.
                                _notifyTick.WaitOne((int)TickTime);
                            }
                            catch (TimeoutException)
                            {
                                // this is not an error...
                            }
                        }

                        // Put  the thread to sleep for a time while it's running, so that it doesn't run away with all the CPU
                        System.Threading.Thread.Sleep(_sleepDuration);

                        //If the service is requested to pause or the the number of iterations has been exceded, 
                        //  go into a waiting state until the pause flag is dropped.
                        if (Pause || ((Iterations > ITERATION_INFINITE) && (_iterationsLeft == ITERATION_INFINITE)))
                        {
                            // The event is reset before waiting, so a Set from an earlier unpause
                            // cannot skip this wait. The flag is raised and the event reset under
                            // the lock that Pause takes, so an unpause comes before both or after
                            // both, and its Set is never lost.
                            lock (this)
                            {
                                Pause = true;
                                _notifyPause.Reset();
                            }
                            _notifyPause.WaitOne(System.Threading.Timeout.Infinite);
                        }

                        //Reduce the iterations remaining to do by 1 if there are any left.
                        if (_iterationsLeft != ITERATION_INFINITE)
                            _iterationsLeft--;

                        // Check if we are to call a method with parameters or one without and make the call
                        // to said function.  The call will run based on the tick time & iterations, if it is to 
                        // call a function a number of times decided upon by its users. {it will do that now}
                        if (_callBackWithParams == null)
                        {
                            // With no parameter callback, this is the plain callback; if it is
                            // null, the call throws and the exception is swallowed below.
                            _callBack();
                        }
                        else
                        {
                            _callBackWithParams(_callBackParams);
                        }
                    }
                    catch (System.Threading.ThreadInterruptedException)
                    {
                        // An interrupt counts as a pause, not a stop; the worker waits for Pause
                        // to be set to false before running again.
                        Pause = true;       //<--For now we will use this method of stopping the thread, in the end it will basically do the same thing.
                    }
                    catch (Exception)        // catch the rest of the exceptions
                    {
                    }
                }
                // when the thread is signaled to stop, just exit it
            }
            catch (Exception)
            {
                // something went wrong in the set up???
            }
        }
    }
}
