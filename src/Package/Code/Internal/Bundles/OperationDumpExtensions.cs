using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
	// The short forms of Helper's and MicroAsyncOperationExtensions' methods that operations call on themselves.
	public static class OperationDumpExtensions
	{
		public static string DumpToString(this object instance)
		{
			IAsyncOperation operation = instance as IAsyncOperation;
			return operation != null ? MicroAsyncOperationExtensions.DumpToString(operation, (IDictionary<string, object>)null) : Helper.DumpToString(instance, null);
		}

		public static string DumpToString(this object instance, string message)
		{
			return DumpToString(instance) + ": " + message;
		}

		public static IEnumerable GetTestableEnumerable(this IAsyncOperation operation)
		{
			return Helper.GetTestableEnumerable(operation);
		}
	}
}
