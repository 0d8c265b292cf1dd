/*
 * Holds one shared pack check result together with its exception; both are set only by the
 * constructor.
 */
using System;

namespace DynamicContent
{
	public sealed class SharedPackCheckResultTuple : ISharedPackCheckResultTuple
	{
		public SharedPackCheckResultTuple(ISharedPackCheckResult result, Exception exception)
		{
			this.result = result;
			this.exception = exception;
		}


		#region ISharedPackCheckResultTuple implementation

		/// <summary>
		/// The explicit interface members forward to the public properties, so the interface and
		/// the concrete type always report the same pair.
		/// </summary>
		ISharedPackCheckResult ISharedPackCheckResultTuple.result { get { return this.result; } }
		Exception ISharedPackCheckResultTuple.exception { get { return this.exception; } }

		#endregion // ISharedPackCheckResultTuple implementation

		public ISharedPackCheckResult result { get; private set; }
		public Exception exception { get; private set; }
	}
}
