// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: a TCP server on
// 127.0.0.1 that reads the client's frames (message code + BSON, EdgeConnection's format) and answers each request
// with its paired response type: the requests that the game sends (logins, time, the gift's attributes, catalog,
// calendar, receipt validation), its players kept in memory and in StateFile if one is given; any other request gets
// an error. Point the game at it with NORMANDY_GAME_SERVER=127.0.0.1:<Port>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using CoreLib.Serialization;
using zenmetor.Gluon;
using zenmetor.Gluon.Internal;

namespace GameServer
{
    public partial class EdgeServer
    {
        public class Peer
        {
            public TcpClient client;
            public Stream stream;
            public readonly object writeLock = new object();
            public string connectionSession = Guid.NewGuid().ToString("N");
            public string playerId;
        }

        readonly object _lock = new object();
        readonly List<Peer> _peers = new List<Peer>();
        TcpListener _listener;
        Thread _acceptThread;
        volatile bool _running;

        public int Port { get; private set; }
        public string Address { get { return "127.0.0.1:" + Port; } }

        /// <summary>Hard currency gifted to each player it creates (player attribute "player_hc_gift").</summary>
        public int NewPlayerGift { get; set; }

        /// <summary>Catalogs by name and calendar events, answered by GetCatalog and GetCalendarEvent(s).</summary>
        public readonly Dictionary<string, List<CatalogProduct>> Catalogs = new Dictionary<string, List<CatalogProduct>>();
        public readonly List<CalendarEvent> CalendarEvents = new List<CalendarEvent>();

        public void Start(int port = 0)
        {
            Load();
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _running = true;
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "Game server stand-in" };
            _acceptThread.Start();
        }

        public void Stop()
        {
            _running = false;
            if (_listener != null) _listener.Stop();
            lock (_lock)
            {
                foreach (Peer peer in _peers) peer.client.Close();
                _peers.Clear();
            }
        }

        /// <summary>Sets a player's attribute as if a tool on the server had (e.g. a hard-currency gift).</summary>
        public void SetPlayerAttribute(string playerId, string name, object value)
        {
            lock (_lock)
            {
                Player player = FindPlayer(playerId);
                if (player == null) throw new ArgumentException("No player " + playerId);
                player.attributes[name] = value;
                Save();
            }
        }

        public object GetPlayerAttribute(string playerId, string name)
        {
            lock (_lock)
            {
                object value;
                Player player = FindPlayer(playerId);
                return player != null && player.attributes.TryGetValue(name, out value) ? value : null;
            }
        }

        void AcceptLoop()
        {
            while (_running)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                client.NoDelay = true;
                Peer peer = new Peer { client = client, stream = client.GetStream() };
                lock (_lock) _peers.Add(peer);
                new Thread(() => Serve(peer)) { IsBackground = true, Name = "Game server peer" }.Start();
            }
        }

        void Serve(Peer peer)
        {
            Send(peer, new SessionNotification(peer.connectionSession));
            try
            {
                while (_running)
                {
                    EdgeMessageType code;
                    byte[] document = EdgeConnection.ReadFrame(peer.stream, out code);
                    if (document == null) break;
                    Type type = EdgeMessageTypes.GetTypeByCode(code);
                    if (type == null || !type.Name.EndsWith("Request"))
                    {
                        Send(peer, Failure(new ErrorResponse(), ErrorType.INVALID_REQUEST_MESSAGE, "Not a request: '" + code + "'"));
                        continue;
                    }
                    AbstractGluonMessage request = (AbstractGluonMessage)ToType(type, EdgeConnection.Decode(null, document));
                    AbstractGluonResponseMessage response;
                    lock (_lock)
                    {
                        response = Answer(peer, request);
                        Save();
                    }
                    response.passthrough = request.passthrough;
                    Send(peer, response);
                }
            }
            catch (Exception) { }
            lock (_lock) _peers.Remove(peer);
            peer.client.Close();
        }

        AbstractGluonResponseMessage Answer(Peer peer, AbstractGluonMessage request)
        {
            Type requestType = request.GetType();
            Type responseType = requestType.Assembly.GetType(requestType.FullName.Substring(0, requestType.FullName.Length - "Request".Length) + "Response");
            if (peer.playerId == null && !Anonymous.Contains(requestType.Name))
                return Failure((AbstractGluonResponseMessage)Activator.CreateInstance(responseType ?? typeof(ErrorResponse)), ErrorType.NOT_LOGGED_IN, "Log in first");
            MethodInfo handler = GetType().GetMethod("Handle", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Peer), requestType }, null);
            if (handler == null)
                return Failure((AbstractGluonResponseMessage)Activator.CreateInstance(responseType ?? typeof(ErrorResponse)), ErrorType.INVALID_REQUEST_MESSAGE, "No such service: " + requestType.Name);
            try
            {
                AbstractGluonResponseMessage response = (AbstractGluonResponseMessage)handler.Invoke(this, new object[] { peer, request });
                if (response.status == GluonResponseStatus.SUCCESS) response.errorType = ErrorType.NO_ERROR;
                return response;
            }
            catch (TargetInvocationException e)
            {
                return Failure((AbstractGluonResponseMessage)Activator.CreateInstance(responseType), ErrorType.CANNOT_PROCESS_REQUEST, e.InnerException.Message);
            }
        }

        static readonly HashSet<string> Anonymous = new HashSet<string>
        {
            "AuthenticatePlayerRequest", "CreatePlayerRequest", "AuthenticateSessionRequest",
            "RegisterEmailPlayerRequest", "ForgotEmailPasswordRequest", "UpdateEmailPasswordRequest", "AuthenticateFacebookPlayerRequest",
            "RegisterFacebookPlayerRequest", "GetCurrentUTCTimeRequest",
        };

        static T Failure<T>(T response, ErrorType error, string description) where T : AbstractGluonResponseMessage
        {
            response.status = GluonResponseStatus.FAILURE;
            response.errorType = error;
            response.description = description;
            response.action = ErrorAction.DISCARD;
            return response;
        }

        static T Fail<T>(ErrorType error, string description) where T : AbstractGluonResponseMessage, new()
        {
            return Failure(new T(), error, description);
        }

        void Send(Peer peer, AbstractGluonMessage message)
        {
            byte[] frame = EdgeConnection.Encode(message);
            try
            {
                lock (peer.writeLock) peer.stream.Write(frame, 0, frame.Length);
            }
            catch (Exception) { }
        }

        // The request's BSON document, read as a dictionary, made into the request's type (requests have no
        // parameterless constructor, so the serializer cannot build them).
        static object ToType(Type type, object value)
        {
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString(), true);
            List<object> list = value as List<object>;
            if (list != null)
            {
                Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in list) items.Add(ToType(element, item));
                if (!type.IsArray) return items;
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            Dictionary<string, object> fields = value as Dictionary<string, object>;
            if (fields != null)
            {
                object made = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                foreach (KeyValuePair<string, object> field in fields)
                {
                    PropertyInfo property = type.GetProperty(field.Key);
                    if (property != null && property.CanWrite) property.SetValue(made, ToType(property.PropertyType, field.Value), null);
                }
                return made;
            }
            if (type == typeof(DateTime) && value is long) return Bson.ConvertUnixTimestampToDateTime((long)value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
