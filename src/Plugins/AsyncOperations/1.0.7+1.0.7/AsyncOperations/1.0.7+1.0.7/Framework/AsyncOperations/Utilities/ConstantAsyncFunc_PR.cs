namespace Zenmetor.AsyncOperations.Utilities
{
	public class ConstantAsyncFunc<TProgress, TResult> : ConstantAsyncOperation, IAsyncFunc<TProgress, TResult>
	{
		public ConstantAsyncFunc(TProgress progress, TResult result)
		{
			this.progress = progress;
			this.result = result;
		}

		public TProgress progress { get; private set; }

		public TResult result { get; private set; }
	}
}
