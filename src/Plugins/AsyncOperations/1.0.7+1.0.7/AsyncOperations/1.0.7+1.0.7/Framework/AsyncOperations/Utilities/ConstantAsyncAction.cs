namespace Zenmetor.AsyncOperations.Utilities
{
	public class ConstantAsyncAction<TProgress> : ConstantAsyncOperation, IAsyncAction<TProgress>
	{
		public ConstantAsyncAction(TProgress progress)
		{
			this.progress = progress;
		}

		public TProgress progress { get; private set; }
	}
}
