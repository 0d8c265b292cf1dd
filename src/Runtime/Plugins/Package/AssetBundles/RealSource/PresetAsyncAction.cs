/*
 * Provides an IAsyncAction whose outcome is fixed at construction: it finishes with the given
 * exception, or with none. It finishes immediately inside the constructor when no delay is given,
 * or otherwise from a coroutine started through the ICoroutineStarter that waits out the delay.
 * Progress is computed from elapsed time against the delay, passed through the progress factory,
 * and frozen when the operation finishes. Cancel only sets a flag, which the waiting coroutine
 * picks up on its next step before finishing with a cancellation exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles.Internal
{
    public class PresetAsyncAction<OperationProgress> : IAsyncOperation, IAsyncAction<OperationProgress>
    {
        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.AssetBundles.Internal.PresetAsyncOperations.Action");
            }
        }
        
        private Func<float, OperationProgress> _progressFactory;
        private ICoroutineStarter _coroutineStarter;
        private double? _delay;
        private object _coroutine;
        private Action<IAsyncAction<OperationProgress>> _onFinished;

        private DateTime _time0;
        private float? _frozenProgress;
        
        private bool _isCancelled;
        private bool _isFinished;
        
        private Exception _exception;
        
        /// <summary>
        /// A delay requires a coroutine starter; with no delay the starter may be null and the
        /// operation finishes before the constructor returns. A non-null exception is the preset
        /// failure reported once finished.
        /// </summary>
        public PresetAsyncAction(Func<float, OperationProgress> progressFactory, Exception exception, 
            ICoroutineStarter coroutineStarter, double? delay, Action<IAsyncAction<OperationProgress>> onFinished)
        {
            if (coroutineStarter == null &&
                delay.HasValue == true)
            {
                throw new ArgumentException("ICoroutineStarter is null while delay is not");
            }
            
            this._progressFactory = progressFactory;
            this._exception = exception;
            
            this._coroutineStarter = coroutineStarter;
            this._delay = delay;
            this._onFinished = onFinished;
            
            this.OnConstructorFinished();
        }
        
        #region IAsyncOperation members
        /// <summary>
        /// With no delay the operation has already finished during construction, so this does
        /// nothing. With a delay, the flag is read by HandleOperationRoutine.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            Logger.I.Info(() => ((IAsyncAction<OperationProgress>)this).DumpToString());
            
            if (this._isFinished == false &&
                this._isCancelled == false)
            {
                this._isCancelled = true;
            }
        }

        /// <summary>
        /// While unfinished, yields the handle returned by StartCoroutine once so the enclosing
        /// enumerator's caller can wait on it; once finished, yields nothing.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            if (this._isFinished == false)
            {
                yield return this._coroutine;
            }
        }
        
        bool IAsyncOperation.isFinished
        {
            get
            {
                return this._isFinished;
            }
        }
        
        Exception IAsyncOperation.exception
        {
            get
            {
                return this._exception;
            }
        }
        #endregion
        
        #region IAsyncAction<OperationProgress> members
        /// <summary>
        /// Each read recomputes progress, stores it in _frozenProgress and converts it through the
        /// factory; reading throws when no factory was given.
        /// </summary>
        OperationProgress IAsyncAction<OperationProgress>.progress
        {
            get
            {
                if (this._progressFactory == null)
                {
                    throw new NullReferenceException("Progress factory is null");
                }
                return this._progressFactory.Invoke((this._frozenProgress = this.GetProgress()).Value);
            }
        }
        #endregion
        
        public override string ToString()
        {
            return ((IAsyncAction<OperationProgress>)this).DumpToString(new Dictionary<string, object> {{"delay", this._delay}});
        }

        /// <summary>
        /// While running with a delay, progress is elapsed seconds over the delay, capped at 1: a 2
        /// s delay read after 0.5 s gives 0.25. Without a delay it is 1 when no exception is preset
        /// and 0 otherwise. Once finished, it returns the frozen value, or 0 if none was stored.
        /// </summary>
        private float GetProgress()
        {
            if (this._isFinished == false)
            {
                var time1 = DateTime.UtcNow;
                var passed = (time1 - this._time0).TotalSeconds;
                if (this._delay != null)
                {
                    if (this._delay != null && passed < this._delay)
                    {
                        var result = (this._delay != null) ? (passed/this._delay) : null;
                        return (float)result.Value;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return (this._exception == null)? 1 : 0;
                }
            }

            if (this._frozenProgress != null)
            {
                return this._frozenProgress.Value;
            }
            return 0;
        }

        // Called in mainthread
        private void OnConstructorFinished()
        {
            Logger.I.Info(() => ((IAsyncAction<OperationProgress>)this).DumpToString());
            bool isLastLine = true;
            try
            {
                // Init time0 with now
                this._time0 = DateTime.UtcNow;
                
                // First freeze our progress
                this._frozenProgress = this.GetProgress();
                
                // If delay is not string we can avoid another step
                if (this._delay != null)
                {
                    // _time0 is set before this call because both GetProgress and the coroutine
                    // measure elapsed time from it. A null handle is thrown, caught below, and
                    // finishes the operation at once with that error.
                    this._coroutine = this._coroutineStarter.StartCoroutine(this.HandleOperationRoutine());

                    if (this._coroutine == null)
                    {
                        throw new NullReferenceException("ICoroutineStarter.StartCoroutine is null");
                    }
                    
                    Logger.I.Debug(() => ((IAsyncAction<OperationProgress>)this).DumpToString("Will wait for random delay to finish, exception was expected"));
                }
                else
                {
                    // No delay: the operation finishes synchronously, so FinalizeOperation and
                    // _onFinished run before the constructor returns.
                    this.OnTimeoutFinished();
                    Logger.I.Debug(() => ((IAsyncAction<OperationProgress>)this).DumpToString("Called callback right away, expected to finish operation"));
                }
                
                // Finally track that the last error was in the same stack trace and not in callbacks
                isLastLine = false;
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncAction<OperationProgress>)this).DumpToString("In constructor got exception"));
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
                    // s delay and a draw of 0.3 wait 0.6 s. GetProgress still divides by the full
                    // _delay, so such a run freezes at about 0.3.
                    delay *= (this._exception == null) ? 1 : new Random().NextDouble();
                }
                
                while (delay != null &&
                       (DateTime.UtcNow-this._time0).TotalSeconds < delay)
                {
                    // Cancel ends the wait early; OnTimeoutFinished then records the cancellation.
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
            Logger.I.Info(() => ((IAsyncAction<OperationProgress>)this).DumpToString());
            try
            {
                // A cancelled run adds an AsyncOperationCancelledException; otherwise the preset
                // exception, if any, stands as the outcome.
                if (this._isCancelled == true)
                {
                    var ex = new AsyncOperationCancelledException();
                    Helper.RaiseException(ref this._exception, ex);
                }
            }
            catch (Exception e)
            {
                // Save last error that was unexpected
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncAction<OperationProgress>)this).DumpToString("In callback got exception"));
            }
            finally
            {
                this.FinalizeOperation();
            }
        }
        
        private void FinalizeOperation()
        {
            if (this._isFinished == false)
            {
                try
                {
                    // Progress must be frozen before _isFinished is set, because GetProgress
                    // measures elapsed time only while the operation is unfinished.
                    this._frozenProgress = this.GetProgress();
                    // Mark that operation are Finished
                    this._isFinished = true;
                    
                    this._coroutineStarter = null;
                    this._coroutine = null;
                }
                catch (Exception e)
                {
                    Helper.RaiseException(ref this._exception, e);
                    Logger.I.Debug(() => ((IAsyncAction<OperationProgress>)this).DumpToString("In FiniliseOperation got exception"));
                }
                
                try
                {
                    // Release on finished and call it
                    if (this._onFinished != null)
                    {
                        // Called at most once because of the _isFinished guard; any exception it
                        // throws is ignored.
                        this._onFinished.IterateOverInvocationList<IAsyncAction<OperationProgress>>(this);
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
