/*
 * Tracks unfinished asynchronous operations so they can all be cancelled at once; callers register
 * them through AddDownload and drop them through RemoveDownload.
 */
using System.Collections.Generic;

using Zenmetor.AsyncOperations;

namespace DynamicContent
{
    public class OperationManager<TOperation>: IOperationManager
        where TOperation: class, IAsyncOperation
    {
        private List<TOperation> _operations = new List <TOperation>();

        public OperationManager ()
        {
        }

        public void CancelAllRunningOperations ()
        {
            // Copies the list before cancelling so that a Cancel which calls back into
            // RemoveDownload does not change the list while it is being enumerated.
            var operations = new List<TOperation> (_operations);

            foreach (var operation in operations)
            {
                operation.Cancel();
            }

            _operations.Clear ();
        }

        public void RemoveDownload (TOperation operation)
        {
            if (_operations.Contains (operation))
            {
                _operations.Remove (operation);
            }
        }

        public TOperation AddDownload (TOperation operation)
        {
            // Already finished operations are returned without being tracked; adding the same
            // operation twice keeps two entries, and each RemoveDownload drops one.
            if (!operation.isFinished)
            {
                _operations.Add (operation);
            }
            
            return operation;
        }
    }

}
