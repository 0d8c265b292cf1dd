using System;

namespace zenmetor.Gluon.Internal
{
	/** A request sent and waiting for its response, until its deadline (seconds of Gluon's clock). */
	public class PendingRequest
	{
		public readonly string requestName;
		public readonly Type responseType;
		public readonly Action<AbstractGluonResponseMessage> onResponse;
		public readonly double deadline;

		public PendingRequest(string requestName, Type responseType, Action<AbstractGluonResponseMessage> onResponse, double deadline)
		{
			this.requestName = requestName;
			this.responseType = responseType;
			this.onResponse = onResponse;
			this.deadline = deadline;
		}
	}
}
