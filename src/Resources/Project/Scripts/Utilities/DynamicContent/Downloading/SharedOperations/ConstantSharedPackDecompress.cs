/*
 * Decompression that is already complete with a fixed progress value. Its finish hook passes this
 * object to the caller's callback at most once.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations.Utilities;

namespace DynamicContent.SharedOperations
{
	public class ConstantSharedPackDecompress: ConstantAsyncAction<IProgress>, ISharedPackDecompress
	{
		private Action<ISharedPackDecompress> _onFinish;

		public ConstantSharedPackDecompress(IProgress progress, Action<ISharedPackDecompress> onFinish)
			: base(progress)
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
