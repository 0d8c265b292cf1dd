/*
 * Holds a pack state and an optional pack size, both settable after construction.
 */
namespace DynamicContent.SharedOperations
{
    public class SharedPackCheckResult: ISharedPackCheckResult
    {
        public SharedPackCheckResult(SharedPackState state, long? bundlePackSize)
        {
            this.state = state;
            this.bundlePackSize = bundlePackSize;
        }

        public SharedPackState state
        {
            get;
            set;
        }

        public long? bundlePackSize
        {
            get;
            set;
        }
    }
}
