/*
 * Pack download that is already complete with fixed progress and a fixed check result. Its finish
 * hook passes this object to the caller's callback at most once.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Utilities;

namespace DynamicContent.SharedOperations
{
	public class ConstantSharedPackDownload: ConstantAsyncFunc<IDownloadProgress, ISharedPackCheckResult>, ISharedPackDownload
	{
		private Action<ISharedPackDownload> _onFinish;

		public ConstantSharedPackDownload(
			IDownloadProgress progress, ISharedPackCheckResult result, Action<ISharedPackDownload> onFinish)
			: base(progress, result)
		{
			_onFinish = onFinish;
			CallOnFinish(OnFinish);
		}

		private void OnFinish()
		{
			if (_onFinish != null)
			{
				_onFinish(this);
				_onFinish = null;
			}
		}
	}
}
