using UnityEngine;
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * GetCatalogRequest/GetCatalogResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(GetCatalogMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new GetCatalogMessage(request.baseCatalogName, request.variantCatalogNames, request.sorting, request.pageIndex, request.productsPerPage);
	 *
	 *
	 * m.Send(delegate(GetCatalogMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see GetCatalogRequest
	 * \see GetCatalogResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class GetCatalogMessage : GluonMessage<GetCatalogRequest, GetCatalogResponse>
	{
		public GetCatalogMessage(string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage) : this(new GetCatalogRequest(baseCatalogName, variantCatalogNames, sorting, pageIndex, productsPerPage))
		{
		}
		
		/// <summary>
		/// Uses a default request, so the name, variant list and sorting must be non-null before
		/// Send or validation fails.
		/// </summary>
		public GetCatalogMessage() : this(new GetCatalogRequest())
		{
		}
		
		public GetCatalogMessage(GetCatalogRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(GetCatalogMessage getCatalogMessage);
		
		public OnResponse onResponse;
		
		/// <summary>
		/// Replaces any earlier delegate; only one response callback is held per message.
		/// </summary>
		public void Send(OnResponse deleg)
		{
			this.onResponse = deleg;
			Send();
		}
		public void Send(OnResponse deleg, float timeout)
		{
			this.onResponse = deleg;
			Send(timeout);
		}
		
		/// <summary>
		/// Base completion runs before the delegate. A null delegate just skips the callback.
		/// </summary>
		protected override void CompleteRequest()
		{
			base.CompleteRequest();
			
			if(this.onResponse != null)
			{
				this.onResponse(this);
			}
		}
		
	 	/// <summary>
	 	/// pageIndex and productsPerPage are not range-checked. Empty lists pass; only null is
	 	/// rejected.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.baseCatalogName == null)
	        {
	            return false;
	        }
	        if(request.variantCatalogNames == null)
	        {
	            return false;
	        }
	        if(request.sorting == null)
	        {
	            return false;
	        }
	        return true;
    	}
	}
}
