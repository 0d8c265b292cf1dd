/*
 * Turns the outcome of a pack-list load into a DLCError. With no exception, it returns
 * ResultIsNull or None depending on whether a result exists. Otherwise it unwraps to the innermost
 * exception and matches it by type, then by the leading segments of that type's namespace, and
 * falls back to UnknownError.
 */
using System;

namespace DynamicContent
{
	public static class DLCErrorDetector
	{
		public static DLCError Detect(IPackListHandlerLoadFromCacheOrDownload loadFromCacheOrDownload) 
		{
			Exception exception = loadFromCacheOrDownload.exception;
			if (exception == null)
			{
				return loadFromCacheOrDownload.result == null ? DLCError.ResultIsNull : DLCError.None;
			}

			// Only the innermost exception is classified, so a NotUploadedDLCException wrapped in
			// other exceptions still yields NoContentOnServer.
			while (exception.InnerException != null)
			{
				exception = exception.InnerException;
			}

			if (exception is NotUploadedDLCException)
			{
				return DLCError.NoContentOnServer;
			}

			// For example, a type in namespace System.Net.Sockets splits into System, Net, Sockets
			// and takes the NetworkError branch. A type with no namespace yields an empty array
			// and ends at UnknownError.
			var exceptionNamespace = (exception.GetType().Namespace ?? string.Empty).Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
			if (exceptionNamespace.Length > 0 && exceptionNamespace[0] == "UnityEngine")
			{
				return DLCError.UnityError;
			}

			if (exceptionNamespace.Length > 1 && 
			    exceptionNamespace[0] == "System" &&
			    exceptionNamespace[1] == "Net")
			{
				return DLCError.NetworkError;
			}

			if (exceptionNamespace.Length > 1 && 
			    exceptionNamespace[0] == "System" &&
			    exceptionNamespace[1] == "IO")
			{
				return DLCError.NoFreeSpaceOnDisk;
			}

			return DLCError.UnknownError;
		}
	}
}
