using System.Net;
using System.Net.Sockets;
using CoreLib.Serialization;

#if !NET_3_5
#endif

namespace zenmetor.Gluon
{
	public class EdgeConnectionResolveState
	{
		public string hostNameInput;
		public int portInput;

		public IPHostEntry resolvedIPs;

		public EdgeConnectionResolveState(string host, int port)
		{
			this.hostNameInput = host;
			this.portInput = port;
		}
	}
}
