/*
 * Starts decompression for each pack in a URL list that is still compressed, and reports the whole
 * list as one cancellable, enumerable action. The constructor does all the work: it gets one
 * handler per URL from the factory and sorts it by state. Packs that are already usable or cannot
 * be decompressed are counted down at once, and packs being decompressed are counted down later in
 * OnSharedPackDecompress. When the count reaches zero, TestEnd calls FinalizeOperation, which
 * marks the action finished and calls onFinish once. Each new error overwrites _exception, so only
 * the latest one is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
namespace DynamicContent.PackListHandlerImpl
{
public sealed class PackListHandlerDecompress : IAsyncAction<IProgress>, IAsyncOperation
{
private IList<string> _urls;
private Func<string,ISharedPackHandler> _sharedPackHandlerFactory;
private Action<IAsyncAction<IProgress>> _onFinish;
/// <summary>
/// Reaching zero ends the action, whether it is counted down in the constructor loop or in the
/// decompress callback.
/// </summary>
private int _assetBundlesLeft;
private IList<ISharedPackDecompress> _decompressOperations;
/// <summary>
/// Last computed progress, so a value can still be reported after FinalizeOperation sets the
/// operation list to null.
/// </summary>
private IProgress _progress;
private bool _isCancelled;
private bool _isFinished;
private Exception _exception;
public PackListHandlerDecompress(IList<string> urls, Func<string,ISharedPackHandler> sharedPackHandlerFactory, Action<IAsyncAction<IProgress>> onFinish)
{
if(urls == null)
{
throw new ArgumentNullException("URL");
}
if(sharedPackHandlerFactory == null)
{
throw new ArgumentNullException("SharedPackHandlerFactory");
}
this._urls = urls;
this._sharedPackHandlerFactory = sharedPackHandlerFactory;
this._onFinish = onFinish;
OnConstructorFinish();
}
void IAsyncOperation.Cancel ()
{
// Cancel only sets the flag and forwards it to each child; TestEnd turns the flag into an
// AsyncOperationCancelledException once the count reaches zero.
if(!_isFinished && !this._isCancelled)
{
this._isCancelled = true;
if(this._decompressOperations != null)
{
foreach(var decompressOperation in this._decompressOperations)
{
if(decompressOperation != null)
{
decompressOperation.Cancel();
}
}
}
}
}
System.Collections.IEnumerator IAsyncOperation.GetEnumerator ()
{
// When no child yields a step, a null step keeps the caller's loop going until _isFinished is set.
while(!this._isFinished)
{
bool wasYield = false;
if(this._decompressOperations != null)
{
foreach(var decompressOperation in this._decompressOperations)
{
if(decompressOperation != null)
{
foreach(var step in decompressOperation)
{
yield return step;
wasYield = true;
}
}
}
}
if(!wasYield)
{
yield return null;
}
}
yield break;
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
IProgress IAsyncAction<IProgress>.progress
{
get
{
return _progress = this.GetProgress();
}
}
private IProgress GetProgress()
{
if(_decompressOperations != null)
{
int count = this._decompressOperations.Count;
// This is a nullable sum, so a child reporting null makes the total null and the cached value is
// used instead. Children at 0.5 and 1.0 give 1.5 / 2 = 0.75.
float? totalProgress = 0f;
foreach(var decompressOperation in this._decompressOperations)
{
totalProgress = totalProgress+decompressOperation.progress.progress;
}
if(count > 0 && totalProgress != null)
{
return new Progress(totalProgress.Value / count);
}
}
if(_progress != null)
{
return _progress;
}
return new Progress(0f);
}
private void OnConstructorFinish()
{
// This stays true unless a decompression was started. For an empty URL list nothing counts down,
// so the finally block is what finishes the action.
bool finalizeOperation = true;
try
{
this._decompressOperations = new List<ISharedPackDecompress>();
this._assetBundlesLeft = _urls.Count;
this._progress = GetProgress();
foreach(var url in this._urls)
{
try
{
var sharedPackHandler = this._sharedPackHandlerFactory(url);
if(sharedPackHandler == null)
{
throw new NullReferenceException(
"ISharedPackHandler from factory is null");
}
switch(sharedPackHandler.currentState)
{
// Packs that are not on the device cannot be decompressed, so an error is recorded
// (NotUploadedDLCException for Absent) and the URL is counted as done.
case SharedPackState.Unknown:
case SharedPackState.Absent:
case SharedPackState.CheckInProgress:
case SharedPackState.AvailableOnline:
case SharedPackState.DownloadInProgress:
{
var message = "State is " + sharedPackHandler.currentState + " for url " + url;
this._exception = sharedPackHandler.currentState == SharedPackState.Absent ?
(Exception)new NotUploadedDLCException(message) :
(Exception)new Exception(message);
this._assetBundlesLeft --;
this.TestEnd();
break;
}
case SharedPackState.Compressed:
case SharedPackState.DecompressionInProgress:
{
var packListDecompressOperation = sharedPackHandler.Decompress(this.OnSharedPackDecompress);
if(packListDecompressOperation == null)
{
throw new NullReferenceException(
"ISharedPack.Check is null");
}
// The callback also adds the operation it receives; both Contains checks keep one entry.
if(this._decompressOperations != null &&
!this._decompressOperations.Contains(packListDecompressOperation))
{
this._decompressOperations.Add(packListDecompressOperation);
}
finalizeOperation = false;
break;
}
case SharedPackState.Ready:
case SharedPackState.LoadInProgress:
case SharedPackState.Loaded:
this._assetBundlesLeft --;
this.TestEnd();
break;
default:
throw new NotSupportedException("ISharedPackHandler.currentState="+ sharedPackHandler.currentState);
}
}
catch(Exception ex)
{
this._exception = ex;
this._assetBundlesLeft --;
this.TestEnd();
}
}
}
catch(Exception ex)
{
this._exception = ex;
}
finally
{
if(finalizeOperation)
{
this.FinalizeOperation();
}
}
}
private void OnSharedPackDecompress(ISharedPackDecompress sharedPackDecompressOperation)
{
try
{
if(sharedPackDecompressOperation == null)
{
throw new NullReferenceException(
"ISharedPackHandler.Decompress passed to callback is null");
}
if(this._decompressOperations != null &&
!this._decompressOperations.Contains(sharedPackDecompressOperation))
{
this._decompressOperations.Add(sharedPackDecompressOperation);
}
if(sharedPackDecompressOperation.exception != null)
{
this._exception = sharedPackDecompressOperation.exception;
}
}
catch(Exception ex)
{
this._exception = ex;
}
finally
{
// Counting down in finally means a failed or null callback still settles its URL.
this._assetBundlesLeft --;
this.TestEnd();
}
}
private void TestEnd()
{
if(this._assetBundlesLeft == 0)
{
try
{
// Progress must be read before FinalizeOperation clears the operation list.
this._progress = this.GetProgress();
if(this._isCancelled)
{
this._exception = new AsyncOperationCancelledException();
}
}
catch(Exception ex)
{
this._exception = ex;
}
finally
{
this.FinalizeOperation();
}
}
}
private void FinalizeOperation()
{
if(!this._isFinished)
{
try
{
this._isFinished = true;
this._urls = null;
this._sharedPackHandlerFactory = null;
this._decompressOperations = null;
}
catch(Exception ex)
{
this._exception = ex;
}
try
{
if(this._onFinish != null)
{
try
{
// Exceptions from onFinish are swallowed, and the delegate is cleared so it runs at most once.
this._onFinish(this);
}
catch(Exception)
{
}
this._onFinish = null;
}
}
catch(Exception)
{
}
}
}
private sealed class Logger : LoggerSingleton<Logger>
{
public Logger()
{
SetLoggerName("App.DLC.PackListHandler.Decompress");
}
}
private sealed class Progress : IProgress
{
private float _progress;
public Progress(float progress)
{
this._progress = progress;
}
float? IProgress.progress
{
get
{
return this._progress;
}
}
}
}
}
