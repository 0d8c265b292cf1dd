/*
 * Immutable one-flag result whose constructor argument shouldFinish is stored as shouldContinue.
 */
namespace DynamicContent
{
	public class ForcedUpdateHandlerResult : IForcedUpdateHandlerResult
	{
		public ForcedUpdateHandlerResult(bool shouldFinish)
		{
			shouldContinue = shouldFinish;
		}//ctor

		public bool shouldContinue { get; private set; }
	}
}
