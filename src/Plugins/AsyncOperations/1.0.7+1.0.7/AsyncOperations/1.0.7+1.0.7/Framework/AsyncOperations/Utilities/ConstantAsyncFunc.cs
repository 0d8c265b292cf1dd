namespace Zenmetor.AsyncOperations.Utilities
{
	public class ConstantAsyncFunc<TResult> : ConstantAsyncOperation, IAsyncFunc<TResult>
	{
		public ConstantAsyncFunc(TResult result)
		{
			this.result = result;
		}

		public TResult result { get; private set; }
	}
}
