/*
 * Exposes the variant picked by A/B testing through a static stub: VariantId looks up the solver's
 * transition-history key in DynamicContentManager.abTestingResult, and gives null when that map
 * has not been set yet or lacks the key.
 */
namespace Zenmetor.DynamicContentPipeline
{
    public static class DynamicContent
    {
        /// <summary>
        /// One instance is created at type initialization and handed out by ABTestingResolution, so
        /// every caller shares it.
        /// </summary>
        static DynamicContent.ABTestingResolutionStub _abTestingResolutionStub = new DynamicContent.ABTestingResolutionStub();
        public static DynamicContent.ABTestingResolutionStub ABTestingResolution { get { return _abTestingResolutionStub; } }
        public sealed class ABTestingResolutionStub
        {
            public ABTestingResolutionStub()
            {
            }

            public string VariantId
            {
                get
                {
                    string returnValue = null;
                    // A failed TryGetValue already leaves the out value null; the reset keeps a
                    // miss explicitly null.
                    if (global::DynamicContent.DynamicContentManager.abTestingResult != null
                        && !global::DynamicContent.DynamicContentManager.abTestingResult.TryGetValue(Zenmetor.DecisionTable.Solver.TRANSITION_HISTORY_KEY, out returnValue))
                    {
                        returnValue = null;
                    }

                    return returnValue;
                }
            }
        }
    }
}
