using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CoreLib.Serialization;

namespace zenmetor.Gluon.Internal
{
	/** The socket to the edge server: a plain TCP connection carrying frames, each the message's code (4 bytes,
	 * its ASCII letters in order) followed by the message as one BSON document (which starts with its own length).
	 * Connecting and receiving run on a background thread; what happens there is kept as events that the main
	 * thread takes in Gluon.Think().
	 *
	 * Where the server is: the setting NORMANDY_GAME_SERVER ("host:port", e.g. 127.0.0.1:4024). The edge hosts
	 * of Config are never called; without the setting there is no server to connect to. */
	public class EdgeConnection
	{
		public const string ServerSetting = "NORMANDY_GAME_SERVER";

		private const int MaxDocumentSize = 16 * 1024 * 1024;

		private readonly object _lock = new object();
		private readonly List<Action> _events = new List<Action>();
		private readonly Action<bool, string> _onOpened;
		private readonly Action<EdgeMessageType, byte[]> _onFrame;
		private readonly Action<bool, string> _onClosed;

		private TcpClient _client;
		private NetworkStream _stream;
		private volatile bool _closing;

		public EdgeConnection(Action<bool, string> onOpened, Action<EdgeMessageType, byte[]> onFrame, Action<bool, string> onClosed)
		{
			_onOpened = onOpened;
			_onFrame = onFrame;
			_onClosed = onClosed;
		}

		public static string ServerAddress
		{
			get { return Environment.GetEnvironmentVariable(ServerSetting); }
		}

		public void Open(string address, float timeoutSeconds)
		{
			Thread thread = new Thread(delegate() { Run(address, timeoutSeconds); });
			thread.IsBackground = true;
			thread.Name = "Gluon edge connection";
			thread.Start();
		}

		public void Send(AbstractGluonMessage message)
		{
			byte[] frame = Encode(message);
			lock (_lock)
			{
				if (_stream == null)
				{
					throw new IOException("The connection is not open");
				}
				_stream.Write(frame, 0, frame.Length);
			}
		}

		public void Close()
		{
			_closing = true;
			lock (_lock)
			{
				if (_stream != null)
				{
					_stream.Close();
				}
				if (_client != null)
				{
					_client.Close();
				}
				_stream = null;
			}
		}

		public List<Action> TakeEvents()
		{
			lock (_events)
			{
				List<Action> taken = new List<Action>(_events);
				_events.Clear();
				return taken;
			}
		}

		private void Post(Action action)
		{
			lock (_events)
			{
				_events.Add(action);
			}
		}

		private void Run(string address, float timeoutSeconds)
		{
			NetworkStream stream;
			try
			{
				EdgeConnectionResolveState resolve = Resolve(address);
				IPAddress ip = resolve.resolvedIPs.AddressList[0];
				foreach (IPAddress candidate in resolve.resolvedIPs.AddressList)
				{
					if (candidate.AddressFamily == AddressFamily.InterNetwork)
					{
						ip = candidate;
						break;
					}
				}
				TcpClient client = new TcpClient(ip.AddressFamily);
				client.NoDelay = true;
				if (!client.ConnectAsync(ip, resolve.portInput).Wait((int)(timeoutSeconds * 1000f)))
				{
					client.Close();
					throw new TimeoutException("No answer from " + address + " in " + timeoutSeconds + " s");
				}
				lock (_lock)
				{
					if (_closing)
					{
						client.Close();
						return;
					}
					_client = client;
					_stream = stream = client.GetStream();
				}
			}
			catch (Exception e)
			{
				string error = Describe(e);
				Post(delegate() { _onOpened(false, error); });
				return;
			}
			Post(delegate() { _onOpened(true, null); });

			try
			{
				while (true)
				{
					EdgeMessageType code;
					byte[] document = ReadFrame(stream, out code);
					if (document == null)
					{
						break;
					}
					Post(delegate() { _onFrame(code, document); });
				}
				if (!_closing)
				{
					Post(delegate() { _onClosed(true, "The server closed the connection"); });
				}
			}
			catch (Exception e)
			{
				if (!_closing)
				{
					string error = Describe(e);
					Post(delegate() { _onClosed(false, error); });
				}
			}
		}

		private static EdgeConnectionResolveState Resolve(string address)
		{
			int colon = address.LastIndexOf(':');
			if (colon <= 0)
			{
				throw new FormatException(ServerSetting + " must be host:port, not '" + address + "'");
			}
			EdgeConnectionResolveState state = new EdgeConnectionResolveState(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
			state.resolvedIPs = new IPHostEntry();
			state.resolvedIPs.HostName = state.hostNameInput;
			state.resolvedIPs.AddressList = Dns.GetHostAddresses(state.hostNameInput);
			if (state.resolvedIPs.AddressList.Length == 0)
			{
				throw new IOException("No address for " + state.hostNameInput);
			}
			return state;
		}

		private static string Describe(Exception e)
		{
			while (e is AggregateException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			return e.Message;
		}

		/** One frame: the message's code, then the message as a BSON document. */
		public static byte[] Encode(AbstractGluonMessage message)
		{
			EdgeMessageType code = EdgeMessageTypes.GetCodeByType(message.GetType());
			if (code == null)
			{
				throw new GluonException(message.GetType().Name + " is not a registered message");
			}
			MemoryStream memory = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(memory);
			int value = code.GetIntValue();
			writer.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
			Bson.Serialize(message, writer);
			writer.Flush();
			return memory.ToArray();
		}

		/** Reads one frame; returns its BSON document, or null when the stream ended before a new frame. */
		public static byte[] ReadFrame(Stream stream, out EdgeMessageType code)
		{
			code = null;
			byte[] head = new byte[8];
			if (!ReadFully(stream, head, 0, 4, true))
			{
				return null;
			}
			ReadFully(stream, head, 4, 4, false);
			code = new EdgeMessageType((head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]);
			int length = BitConverter.ToInt32(head, 4);
			if (length < 5 || length > MaxDocumentSize)
			{
				throw new IOException("Bad frame: a document of " + length + " bytes");
			}
			byte[] document = new byte[length];
			Array.Copy(head, 4, document, 0, 4);
			ReadFully(stream, document, 4, length - 4, false);
			return document;
		}

		/** The message of a frame, read as the type registered for its code (null: as a dictionary). */
		public static object Decode(Type type, byte[] document)
		{
			return Bson.Deserialize(type, new BinaryReader(new MemoryStream(document)));
		}

		private static bool ReadFully(Stream stream, byte[] buffer, int offset, int count, bool endAllowed)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, offset + read, count - read);
				if (n <= 0)
				{
					if (read == 0 && endAllowed)
					{
						return false;
					}
					throw new EndOfStreamException("The connection ended inside a frame");
				}
				read += n;
			}
			return true;
		}
	}
}
