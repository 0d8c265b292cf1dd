/*
 * Provides an IAsyncFunc whose result and exception are fixed at construction. It finishes
 * immediately inside the constructor or, when a delay is given, from a coroutine started through
 * the ICoroutineStarter once the delay has passed or Cancel was called. On completion, a cancelled
 * run drops its result and reports AsyncOperationCancelledException, and a run with neither result
 * nor exception gets a NotSupportedException. FinalizeOperation acts once to mark completion,
 * release the coroutine references and notify _onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles.Internal
{
    public class PresetAsyncFunc<OperationResult> : IAsyncOperation, IAsyncFunc<OperationResult>
    {
        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.AssetBundles.Internal.PresetAsyncOperations.Func`1");
            }
        }
        
        private ICoroutineStarter _coroutineStarter;
        private double? _delay;
        private object _coroutine;
        private Action<IAsyncFunc<OperationResult>> _onFinished;

        private DateTime _time0;
        
        private bool _isCancelled;
        private bool _isFinished;
        
        private Exception _exception;
        
        private OperationResult _result;
        
        /// <summary>
        /// A delay without a coroutine starter is rejected. The result is stored as given and is
        /// replaced, by its default, only on cancellation.
        /// </summary>
        public PresetAsyncFunc(OperationResult result, Exception exception, ICoroutineStarter coroutineStarter, double? delay, 
            Action<IAsyncFunc<OperationResult>> onFinished)
        {
            if (coroutineStarter == null &&
                delay.HasValue == true)
            {
                throw new ArgumentException("ICoroutineStarter is null while delay is not");
            }
            
            this._result = result;
            this._exception = exception;
            
            this._coroutineStarter = coroutineStarter;
            this._delay = delay;
            this._onFinished = onFinished;
            
            this.OnConstructorFinished();
        }
        
        #region IAsyncOperation members
        /// <summary>
        /// Only sets a flag, which the delay coroutine checks on each step. With no delay the
        /// operation has already finished, so this does nothing.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            Logger.I.Info(() => ((IAsyncFunc<OperationResult>)this).DumpToString());
            
            if (this._isFinished == false &&
                this._isCancelled == false)
            {
                this._isCancelled = true;
            }
        }
        
        /// <summary>
        /// While unfinished, yields the coroutine handle once so the caller can wait on it; once
        /// finished, yields nothing.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            if (this._isFinished == false)
            {
                yield return this._coroutine;
            }
        }
        
        #region public bool isFinished
        bool IAsyncOperation.isFinished
        {
            get
            {
                return this._isFinished;
            }
        }
        #endregion
        
        #region Exception exception
        Exception IAsyncOperation.exception
        {
            get
            {
                return this._exception;
            }
        }
        #endregion
        #endregion
        
        #region IAsyncFunc<OperationResult> members
        #region OperationResult result
        /// <summary>
        /// Returns the stored result even before the operation finishes; after cancellation it is
        /// the default value.
        /// </summary>
        OperationResult IAsyncFunc<OperationResult>.result
        {
            get
            {
                return this._result;
            }
        }
        #endregion
        #endregion
        
        public override string ToString()
        {
            return ((IAsyncFunc<OperationResult>)this).DumpToString(new Dictionary<string, object> {{"delay", this._delay}});
        }

        // Called in mainthread
        private void OnConstructorFinished()
        {
            Logger.I.Info(() => ((System.Object)this).DumpToString());
            bool isLastLine = true;
            try
            {
                // Init time0 with now
                this._time0 = DateTime.UtcNow;
                
                // If delay is not string we can avoid another step
                if (this._delay != null)
                {
                    // The coroutine waits and then calls OnTimeoutFinished. A null handle is
                    // thrown, caught below, and finishes the operation at once with that error.
                    this._coroutine = this._coroutineStarter.StartCoroutine(this.HandleOperationRoutine());

                    if (this._coroutine == null)
                    {
                        throw new NullReferenceException("ICoroutineStarter.StartCoroutine is null");
                    }
                    
                    Logger.I.Debug(() => ((IAsyncFunc<OperationResult>)this).DumpToString("Will wait for random delay to finish, exception was expected"));
                }
                else
                {
                    // No delay: completion, including _onFinished, happens before the constructor
                    // returns.
                    this.OnTimeoutFinished();
                    
                    Logger.I.Debug(() => ((IAsyncFunc<OperationResult>)this).DumpToString("Called callback right away, expected to finish operation"));
                }
                
                // Finally track that the last error was in the same stack trace and not in callbacks
                isLastLine = false;
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncFunc<OperationResult>)this).DumpToString("In constructor got exception"));
            }
            finally
            {
                // If exception came now such code could be not finished
                if (isLastLine == true)
                {
                    this.FinalizeOperation();
                }
            }
        }

        // Called in mainthread
        private IEnumerator HandleOperationRoutine()
        {
            Logger.I.Info(() => ((System.Object)this).DumpToString());

            if (this._delay != null)
            {
                // Special logic for negative case (to provide more random testing)
                var delay = this._delay;
                if (delay != null)
                {
                    // With a preset exception the wait is scaled by a random factor in [0, 1): a 2
                    // s delay and a draw of 0.3 finish after 0.6 s.
                    delay *= (this._exception == null) ? 1 : new Random().NextDouble();
                }
                
                while (delay != null &&
                       (DateTime.UtcNow-this._time0).TotalSeconds < delay)
                {
                    if (this._isCancelled == true)
                    {
                        break;
                    }
                    
                    yield return null;
                }
            }
            
            this.OnTimeoutFinished();
        }

        // Called in mainthread
        private void OnTimeoutFinished()
        {
            Logger.I.Info(() => ((System.Object)this).DumpToString());
            try
            {
                if (this._isCancelled == true)
                {
                    // The result is reset to default so it is not returned alongside the
                    // cancellation exception.
                    this._result = default(OperationResult);

                    var ex = new AsyncOperationCancelledException();
                    Helper.RaiseException(ref this._exception, ex);
                }
                else if (this._exception == null)
                {
                    // For a non-nullable value type OperationResult this comparison is always
                    // false, so only reference or nullable results can raise this error.
                    if (this._result == null)
                    {
                        var ex = new NotSupportedException("PresetAsyncOperation both result and exception is null");
                        Helper.RaiseException(ref this._exception, ex);
                    }
                }
            }
            catch (Exception e)
            {
                // Save last error that was unexpected
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncFunc<OperationResult>)this).DumpToString("In callback got exception"));
            }
            finally
            {
                this.FinalizeOperation();
            }
        }
        
        /// <summary>
        /// The _isFinished guard makes it act once. It marks completion, releases the coroutine
        /// starter and handle, then invokes _onFinished and ignores any exception it throws.
        /// </summary>
        private void FinalizeOperation()
        {
            if (this._isFinished == false)
            {
                try
                {
                    // Mark that operation are Finished
                    this._isFinished = true;
                    
                    this._coroutineStarter = null;
                    this._coroutine = null;
                }
                catch (Exception e)
                {
                    Helper.RaiseException(ref this._exception, e);
                    Logger.I.Debug(() => ((IAsyncFunc<OperationResult>)this).DumpToString("In FiniliseOperation got exception"));
                }
                
                try
                {
                    // Release on finished and call it
                    if (this._onFinished != null)
                    {
                        this._onFinished.IterateOverInvocationList<IAsyncFunc<OperationResult>>(this);
                        this._onFinished = null;
                    }
                }
                catch (Exception)
                {
                    // Ignore
                }
            }
        }
    }
}
