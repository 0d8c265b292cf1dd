/*
 * Exception type that DLCErrorDetector maps to NoContentOnServer, including when it is nested as
 * the innermost exception.
 */
using System;
using System.Runtime.Serialization;

namespace DynamicContent
{
	[Serializable]
	public sealed class NotUploadedDLCException : Exception
	{
		public NotUploadedDLCException() {}
		public NotUploadedDLCException(string message) : base(message) {}
		public NotUploadedDLCException(string message, Exception innerException) : base(message, innerException) {}
		/// <summary>
		/// This is the serialization constructor that lets a [Serializable] exception be rebuilt
		/// from SerializationInfo.
		/// </summary>
		private NotUploadedDLCException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
