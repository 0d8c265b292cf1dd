/*
 * Thrown when a pack step is called in a state that does not allow it; for example, Download in
 * state Compressed gives "Download cannot be called in state Compressed".
 */
using System;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
    public class InvalidPackHandlerStateException : Exception
    {
        public InvalidPackHandlerStateException(SharedPackState state, string operation) : base(string.Format("{0} cannot be called in state {1}", operation, state))
        {
            this.state = state;
            this.operation = operation;
        }

        public SharedPackState state;
        public string operation;
    }
}
