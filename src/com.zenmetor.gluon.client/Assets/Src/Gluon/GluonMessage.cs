using System;

namespace zenmetor.Gluon
{
	/** \brief A request and its response: Send() checks the request (ValidateRequest), sends it and, in a later
	 * Gluon.Think(), fills response (or a failure: refused, not connected, timeout, disconnect) and calls
	 * CompleteRequest. The wrappers (GetCatalogMessage…) override both; any other request can be sent as
	 * new GluonMessage<TReq, TResp>(request) with onCompleted set.
	 */
	public class GluonMessage<TReq, TResp>
		where TReq : AbstractGluonMessage
		where TResp : AbstractGluonResponseMessage, new()
	{
		public const float DefaultTimeout = 30f;

		public TReq request;
		public TResp response;
		public bool succeeded;
		public Action<GluonMessage<TReq, TResp>> onCompleted;

		public GluonMessage(TReq request)
		{
			this.request = request;
		}

		public void Send()
		{
			Send(DefaultTimeout);
		}

		public void Send(float timeout)
		{
			response = null;
			succeeded = false;
			if (request == null || !ValidateRequest())
			{
				string description = typeof(TReq).Name + " refused: a required field is missing";
				Gluon.Instance.LogMessage("[GluonMessage] " + description, LogLevel.LOG_LEVEL_WARN);
				Gluon.Instance.Fail(OnResponse, ErrorType.INVALID_REQUEST_PARAMETERS, description);
				return;
			}
			Gluon.Instance.Send(request, typeof(TResp), timeout, OnResponse);
		}

		private void OnResponse(AbstractGluonResponseMessage received)
		{
			TResp typed = received as TResp;
			if (typed == null)
			{
				typed = new TResp();
				typed.passthrough = received.passthrough;
				typed.status = received.status;
				typed.errorType = received.errorType;
				typed.description = received.description;
				typed.action = received.action;
			}
			response = typed;
			succeeded = typed.status == GluonResponseStatus.SUCCESS;
			CompleteRequest();
		}

		protected virtual void CompleteRequest()
		{
			if (onCompleted != null)
			{
				onCompleted(this);
			}
		}

		protected virtual bool ValidateRequest()
		{
			return true;
		}
	}
}
