/*
 * Downloads the packs in a URL list that are only available online and reports them as one
 * cancellable, enumerable function with byte-level progress and a combined result. The constructor
 * asks the factory for a handler per URL. It records packs that are already local or cannot be
 * fetched straight into _packListResult and starts downloads for the others. Each download's
 * callback, OnSharedPackDownloadFinish, merges its state, size and details into the result and
 * counts down _assetBundlesLeft. When the count reaches zero, TestEnd calls FinalizeOperation. The
 * result stays readable after finishing, even when _exception is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent.PackListHandlerImpl
{
public sealed class PackListHandlerDownload : IAsyncOperation, IAsyncFunc<IDownloadProgress,IPackListDownloadResult>
{
private IList<string> _urls;
private Func<string,ISharedPackHandler> _sharedPackHandlerFactory;
/// <summary>
/// This is used as the byte total when the children's totals are unknown, and as the total before
/// any download is started.
/// </summary>
private long? _presetTotalSize;
private Action<IAsyncFunc<IDownloadProgress,IPackListDownloadResult>> _onFinish;
private int _assetBundlesLeft;
private IList<ISharedPackDownload> _downloadOperations;
private IDownloadProgress _downloadProgress;
private bool _isCancelled;
private bool _isFinished;
private Exception _exception;
private PackListDownloadResult _packListResult;
public PackListHandlerDownload(IList<string> urls, Func<string,ISharedPackHandler> sharedPackHandlerFactory, Action<IAsyncFunc<IDownloadProgress,IPackListDownloadResult>> onFinish)
: this(urls, sharedPackHandlerFactory, null, onFinish)
{
}
public PackListHandlerDownload(IList<string> urls, Func<string,ISharedPackHandler> sharedPackHandlerFactory, long? presetTotalSize, Action<IAsyncFunc<IDownloadProgress,IPackListDownloadResult>> onFinish)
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
this._presetTotalSize = presetTotalSize;
this._onFinish = onFinish;
OnConstructorFinish();
}
void IAsyncOperation.Cancel ()
{
if(!_isFinished && !this._isCancelled)
{
this._isCancelled = true;
if(this._downloadOperations != null)
{
foreach(var downloadOperation in this._downloadOperations)
{
if(downloadOperation != null)
{
downloadOperation.Cancel();
}
}
}
}
}
System.Collections.IEnumerator IAsyncOperation.GetEnumerator ()
{
while(!this._isFinished)
{
bool wasYield = false;
if(this._downloadOperations != null)
{
foreach(var downloadOperation in this._downloadOperations)
{
if(downloadOperation != null)
{
foreach(var step in downloadOperation)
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
IDownloadProgress IAsyncFunc<IDownloadProgress,IPackListDownloadResult>.progress
{
get
{
// The value is cached so progress survives FinalizeOperation nulling the operation list.
return _downloadProgress = GetProgress();
}
}
IPackListDownloadResult IAsyncFunc<IDownloadProgress,IPackListDownloadResult>.result
{
get
{
return _packListResult;
}
}
private IDownloadProgress GetProgress()
{
if(_downloadOperations != null&&_downloadOperations.Count > 0)
{
float? totalProgress = 0f;
long? bytesDownloaded = 0;
long? totalBytesToDownload = 0;
foreach(var downloadOperation in this._downloadOperations)
{
if(downloadOperation != null)
{
var progress = downloadOperation.progress;
if(progress != null)
{
// Each child adds its share of an equal weighting. Any null along the way makes totalProgress
// null, while a null bytesDownloaded counts as zero.
totalProgress = totalProgress+progress.progress/this._downloadOperations.Count;
bytesDownloaded = bytesDownloaded+(progress.bytesDownloaded ?? 0);
// A single child with an unknown size makes the whole sum null.
totalBytesToDownload = totalBytesToDownload+progress.bytesToDownload;
}
}
}
// Children at 30 of 100 and 20 of 100 bytes give 50 / 200 = 0.25. If one size is unknown and the
// preset is 400, the result is 50 / 400 = 0.125. A byte-based fraction replaces the averaged one
// whenever the total is positive.
totalBytesToDownload = totalBytesToDownload != null ? totalBytesToDownload : _presetTotalSize;
if(totalBytesToDownload != null)
{
if(totalBytesToDownload != null && totalBytesToDownload.Value > 0)
{
totalProgress = (float)bytesDownloaded.Value / (float)totalBytesToDownload.Value;
}
}
return new DownloadProgress(totalProgress, bytesDownloaded, totalBytesToDownload);
}
else if(_downloadProgress != null)
{
return _downloadProgress;
}
else if(_presetTotalSize != null)
{
return new DownloadProgress(0f, 0, _presetTotalSize);
}
else
{
return new DownloadProgress(0f, null, null);
}
}
private void OnConstructorFinish()
{
bool finalizeOperation = true;
try
{
this._downloadOperations = new List<ISharedPackDownload>();
this._assetBundlesLeft = _urls.Count;
this._downloadProgress = GetProgress();
// The state starts at Ready and is only ever lowered, so it ends at the lowest SharedPackState
// value seen across the list.
this._packListResult = new PackListDownloadResult()
{
state = SharedPackState.Ready,
size = 0,
details = new Dictionary<string, ISharedPackCheckResultTuple>()
};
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
case SharedPackState.Unknown:
case SharedPackState.Absent:
case SharedPackState.CheckInProgress:
// The comparison uses the enum's numeric order.
if(this._packListResult.state > sharedPackHandler.currentState)
{
this._packListResult.state = sharedPackHandler.currentState;
}
var message = "State is " + sharedPackHandler.currentState + " for url " + url;
var exception = sharedPackHandler.currentState == SharedPackState.Absent ?
(Exception)new NotUploadedDLCException(message) :
(Exception)new Exception(message);
// Dictionary.Add throws on a repeated URL. The catch still counts the URL down once, because the
// decrement below has not run yet.
this._packListResult.details.Add(url, new SharedPackCheckResultTuple(null, exception));
this._exception = exception;
this._assetBundlesLeft --;
this.TestEnd();
break;
case SharedPackState.AvailableOnline:
case SharedPackState.DownloadInProgress:
{
// The lambda captures this per-iteration copy, so each callback records its details under its own
// URL.
var localUrl = url;
var packListDownloadOperation = sharedPackHandler.Download(
cb => {this.OnSharedPackDownloadFinish(localUrl, cb);}
);
if(packListDownloadOperation == null)
{
throw new NullReferenceException(
"ISharedPack.Download is null");
}
if(this._downloadOperations != null &&
!this._downloadOperations.Contains(packListDownloadOperation))
{
this._downloadOperations.Add(packListDownloadOperation);
}
// At least one URL now completes through its callback, so the finally block must not finish the
// action.
finalizeOperation = false;
break;
}
// Packs that are already local need no download. They only lower the state and are recorded with
// neither a result nor an error.
case SharedPackState.Compressed:
case SharedPackState.DecompressionInProgress:
case SharedPackState.Ready:
case SharedPackState.LoadInProgress:
case SharedPackState.Loaded:
if(this._packListResult.state > sharedPackHandler.currentState)
{
this._packListResult.state = sharedPackHandler.currentState;
}
this._packListResult.details.Add(url, new SharedPackCheckResultTuple(null, null));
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
private void OnSharedPackDownloadFinish(string url, ISharedPackDownload sharedPackDownloadOperation)
{
try
{
if(sharedPackDownloadOperation == null)
{
throw new NullReferenceException(
"ISharedPackHandler.Download passed to callback is null");
}
if(this._downloadOperations != null &&
!this._downloadOperations.Contains(sharedPackDownloadOperation))
{
this._downloadOperations.Add(sharedPackDownloadOperation);
}
if(sharedPackDownloadOperation.exception == null)
{
// A successful download adds its bundlePackSize to the list total.
if(sharedPackDownloadOperation.result != null)
{
if(this._packListResult.state > sharedPackDownloadOperation.result.state)
{
this._packListResult.state = sharedPackDownloadOperation.result.state;
}
this._packListResult.size = this._packListResult.size+sharedPackDownloadOperation.result.bundlePackSize;
}
else
{
// Success without a result is treated as an unknown state rather than ignored.
this._packListResult.state = SharedPackState.Unknown;
}
}
else
{
this._exception = sharedPackDownloadOperation.exception;
}
// Details are recorded for every callback, pairing the child's result with its exception, which
// may be null.
this._packListResult.details.Add(url,
new SharedPackCheckResultTuple(sharedPackDownloadOperation.result, sharedPackDownloadOperation.exception));
}
catch(Exception ex)
{
this._exception = ex;
}
finally
{
// Counting down in finally settles the URL even when merging its result failed.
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
// Progress is taken while the list still exists, then cached for later reads.
this._downloadProgress = this.GetProgress();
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
this._downloadOperations = null;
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
SetLoggerName("App.DLC.PackListHandler.Download");
}
}
private sealed class DownloadProgress : IDownloadProgress
{
private float? _progress;
private long? _bytesDownloaded;
private long? _bytesToDownload;
public DownloadProgress(float? progress, long? bytesDownloaded, long? bytesToDownload)
{
this._progress = progress;
// The fraction is derived only when none is given and both byte counts are known: (null, 25, 100)
// gives 0.25. A total of zero leaves progress null.
if(this._progress == null && bytesDownloaded != null && bytesToDownload != null)
{
if(bytesToDownload != null && bytesToDownload.Value > 0)
{
this._progress = (float)bytesDownloaded.Value / (float)bytesToDownload.Value;
}
}
this._bytesDownloaded = bytesDownloaded;
this._bytesToDownload = bytesToDownload;
}
float? IDownloadProgress.progress
{
get
{
return this._progress;
}
}
long? IDownloadProgress.bytesDownloaded
{
get
{
return this._bytesDownloaded;
}
}
long? IDownloadProgress.bytesToDownload
{
get
{
return this._bytesToDownload;
}
}
}
}
}
