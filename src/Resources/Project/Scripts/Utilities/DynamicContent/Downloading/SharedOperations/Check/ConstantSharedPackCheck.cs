/*
 * Pack check that is already complete with a fixed result. Its finish hook passes this object to
 * the caller's callback at most once.
 */
using System;
using Zenmetor.AsyncOperations.Utilities;

namespace DynamicContent.SharedOperations
{
	public class ConstantSharedPackCheck: ConstantAsyncFunc<ISharedPackCheckResult>, ISharedPackCheck
	{
		private Action<ISharedPackCheck> _onFinish;

		public ConstantSharedPackCheck(ISharedPackCheckResult result, Action<ISharedPackCheck> onFinish)
			: base(result)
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
