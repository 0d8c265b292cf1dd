/*
 * Per-caller wrapper around a shared pack check. Its user callback passes this wrapper, not the
 * shared check, to the caller, and a null callback is ignored.
 */
using System;

namespace DynamicContent.SharedOperations
{
	public class SharedPackCheckWrapper: SharedFuncWrapper<ISharedPackCheckResult>, ISharedPackCheckWrapper
	{
		public SharedPackCheckWrapper(
			ISharedPackCheck operation, Action<ISharedOperationWrapper> onCancel,
			Action<ISharedPackCheck> userCallback)
			: base(operation, onCancel)
		{
			SetUserCallback(
				() =>
				{
					if (userCallback != null)
					{userCallback(this);}
				});
		}
	}
}
