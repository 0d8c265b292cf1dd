using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using zenmetor.Gluon.Internal;

namespace zenmetor.Gluon
{
	/** \brief The online client: the connection to the edge server, the player's login, the requests waiting for
	 * their responses and the callbacks of notifications. What the connection brings reaches the game only in
	 * Think(), on the main thread.
	 *
	 * The server's address is the setting NORMANDY_GAME_SERVER (see EdgeConnection).
	 */
	public class Gluon
	{
		public const float ConnectTimeout = 10f;

		private static Gluon _instance;

		public static Gluon Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Gluon();
				}
				return _instance;
			}
		}

		public string gameId;
		public Endpoint endPoint;
		public FacebookWrapper facebookWrapper;
		public PlayerInfo playerInfo = new PlayerInfo();
		public string loginId;
		public string session;
		public LoginType loginType;
		public string facebookId;
		public string facebookName;
		public ErrorType loginError = ErrorType.NO_ERROR;
		public string loginErrorDescription;

		/** Type names of custom game server payloads ("@customType") → assembly-qualified type names. */
		public Dictionary<string, string> typeAssemblies = new Dictionary<string, string>();

		private Action<string, LogLevel, int> _log;
		private Action<DisconnectReason, string> _onDisconnect;
		private Action<Exception, List<StackFrame>> _onException;
		private int _logLevel;

		private EdgeConnection _connection;
		private bool _connected;
		private string _serverDisconnectReason;
		private readonly List<Action<bool>> _onConnected = new List<Action<bool>>();
		private readonly List<Action<bool>> _onLoggedIn = new List<Action<bool>>();
		private readonly List<PendingRequest> _pending = new List<PendingRequest>();
		private readonly Queue<Action> _deferred = new Queue<Action>();
		private readonly Dictionary<Type, Delegate> _notificationCallbacks = new Dictionary<Type, Delegate>();
		private readonly Stopwatch _clock = Stopwatch.StartNew();

		public bool IsConnected
		{
			get { return _connection != null && _connected; }
		}

		/** Sets the client up; logLevel: the least LogLevel passed on to log (0 debug … 3 errors only). */
		public void InitGluon(string gameId, FacebookWrapper facebookWrapper, Action<string, LogLevel, int> log,
			Action<DisconnectReason, string> onDisconnect, Action<Exception, List<StackFrame>> onException, Endpoint endPoint, int logLevel)
		{
			CloseConnection(ErrorType.CANCELLED, "The client was set up again");
			this.gameId = gameId;
			this.facebookWrapper = facebookWrapper;
			this.endPoint = endPoint;
			_log = log;
			_onDisconnect = onDisconnect;
			_onException = onException;
			_logLevel = logLevel;
			playerInfo = new PlayerInfo();
			loginId = null;
			session = null;
			loginType = LoginType.NONE;
			loginError = ErrorType.NO_ERROR;
			loginErrorDescription = null;
			LogMessage("[Gluon] Initialized for game " + gameId + " (" + endPoint + "), server " + (EdgeConnection.ServerAddress ?? "not set"), LogLevel.LOG_LEVEL_INFO);
		}

		/** Opens the connection to the edge server if it is not open; tells onConnected whether it is. */
		public void Connect(Action<bool> onConnected)
		{
			if (IsConnected)
			{
				_deferred.Enqueue(delegate() { onConnected(true); });
				return;
			}
			_onConnected.Add(onConnected);
			if (_connection != null)
			{
				return;
			}
			string address = EdgeConnection.ServerAddress;
			Config.edgeUri = address;
			_serverDisconnectReason = null;
			_connection = new EdgeConnection(OnOpened, OnFrame, OnClosed);
			if (string.IsNullOrEmpty(address))
			{
				_deferred.Enqueue(delegate() { OnOpened(false, "No game server: the setting " + EdgeConnection.ServerSetting + " is not set"); });
				return;
			}
			LogMessage("[Gluon] Connecting to " + address, LogLevel.LOG_LEVEL_INFO);
			_connection.Open(address, ConnectTimeout);
		}

		/** Closes the connection; the disconnect callback hears the reason (NONE: a quiet close, no error). */
		public void Disconnect(DisconnectReason reason)
		{
			if (_connection == null)
			{
				return;
			}
			CloseConnection(ErrorType.CANCELLED, "Disconnected by the client");
			ReportDisconnect(reason, "Disconnected by the client");
		}

		/** Connects if needed and logs the device's player in: by the saved session, else by its login id, which
		 * creates the player the first time. */
		public void Login(Action<bool> onLoggedIn)
		{
			_onLoggedIn.Add(onLoggedIn);
			if (_onLoggedIn.Count > 1)
			{
				return;
			}
			loginError = ErrorType.NO_ERROR;
			loginErrorDescription = null;
			Connect(delegate(bool connected)
			{
				if (!connected)
				{
					LoginDone(false);
					return;
				}
				if (string.IsNullOrEmpty(loginId))
				{
					loginId = PlayerPrefs.GetString(Constants.GluonLoginIdString);
				}
				if (string.IsNullOrEmpty(loginId))
				{
					loginId = SystemInfo.deviceUniqueIdentifier;
				}
				string savedSession = PlayerPrefs.GetString(Constants.SessionString);
				if (string.IsNullOrEmpty(savedSession))
				{
					AuthenticateDevicePlayer();
					return;
				}
				GluonMessage<AuthenticateSessionRequest, AuthenticateSessionResponse> message =
					new GluonMessage<AuthenticateSessionRequest, AuthenticateSessionResponse>(new AuthenticateSessionRequest(loginId, savedSession, gameId));
				message.onCompleted = delegate(GluonMessage<AuthenticateSessionRequest, AuthenticateSessionResponse> m)
				{
					if (m.succeeded)
					{
						LoggedIn(m.response.session, m.response.playerInfo, LoginType.DEVICE);
					}
					else
					{
						LogMessage("[Gluon] Session not accepted (" + m.response.errorType + "), logging in by login id", LogLevel.LOG_LEVEL_INFO);
						AuthenticateDevicePlayer();
					}
				};
				message.Send();
			});
		}

		private void AuthenticateDevicePlayer()
		{
			string password = Common.EncodeMD5(loginId + gameId);
			GluonMessage<AuthenticatePlayerRequest, AuthenticatePlayerResponse> message =
				new GluonMessage<AuthenticatePlayerRequest, AuthenticatePlayerResponse>(new AuthenticatePlayerRequest(loginId, password, gameId));
			message.onCompleted = delegate(GluonMessage<AuthenticatePlayerRequest, AuthenticatePlayerResponse> m)
			{
				if (m.succeeded)
				{
					LoggedIn(m.response.session, m.response.playerInfo, LoginType.DEVICE);
					return;
				}
				ErrorType error = m.response.errorType;
				if (error != ErrorType.PLAYER_NOT_FOUND && error != ErrorType.USER_NOT_FOUND && error != ErrorType.CREDENTIAL_NOT_FOUND)
				{
					LoginFailed("AuthenticatePlayer error: ", m.response);
					return;
				}
				GluonMessage<CreatePlayerRequest, CreatePlayerResponse> create =
					new GluonMessage<CreatePlayerRequest, CreatePlayerResponse>(new CreatePlayerRequest(loginId, password, gameId));
				create.onCompleted = delegate(GluonMessage<CreatePlayerRequest, CreatePlayerResponse> c)
				{
					if (c.succeeded)
					{
						LoggedIn(c.response.session, c.response.playerInfo, LoginType.DEVICE);
					}
					else
					{
						LoginFailed("CreatePlayer error: ", c.response);
					}
				};
				create.Send();
			};
			message.Send();
		}

		private void LoggedIn(string newSession, PlayerInfo info, LoginType type)
		{
			session = newSession;
			if (info != null)
			{
				playerInfo.playerId = info.playerId;
				playerInfo.nickName = info.nickName;
			}
			loginType = type;
			PlayerPrefs.SetString(Constants.GluonLoginIdString, loginId);
			PlayerPrefs.SetString(Constants.SessionString, newSession ?? string.Empty);
			PlayerPrefs.Save();
			LogMessage("[Gluon] Logged in as player " + playerInfo.playerId, LogLevel.LOG_LEVEL_INFO);
			LoginDone(true);
		}

		private void LoginFailed(string context, AbstractGluonResponseMessage response)
		{
			loginError = response.errorType;
			loginErrorDescription = context + response.description;
			LogMessage("[Gluon] " + loginErrorDescription, LogLevel.LOG_LEVEL_WARN);
			LoginDone(false);
		}

		private void LoginDone(bool success)
		{
			List<Action<bool>> waiting = new List<Action<bool>>(_onLoggedIn);
			_onLoggedIn.Clear();
			foreach (Action<bool> onLoggedIn in waiting)
			{
				Action<bool> callback = onLoggedIn;
				Run(delegate() { callback(success); });
			}
		}

		public static void AuthenticateFacebookPlayer(string loginId, string accessToken, string clientId, string clientSecret, string gameId,
			AuthenticateFacebookPlayerMessage.OnResponse onResponse, string passthrough)
		{
			new AuthenticateFacebookPlayerMessage(new AuthenticateFacebookPlayerRequest(loginId, accessToken, clientId, clientSecret, gameId, passthrough)).Send(onResponse);
		}

		public static void RegisterFacebookPlayer(string loginId, string accessToken, string clientId, string clientSecret, string gameId,
			RegisterFacebookPlayerMessage.OnResponse onResponse, string passthrough)
		{
			new RegisterFacebookPlayerMessage(new RegisterFacebookPlayerRequest(loginId, accessToken, clientId, clientSecret, gameId, passthrough)).Send(onResponse);
		}

		/** Sends a request; onResponse hears its response, or a failure (not connected, timeout, disconnect) in Think(). */
		internal void Send(AbstractGluonMessage request, Type responseType, float timeout, Action<AbstractGluonResponseMessage> onResponse)
		{
			if (!IsConnected)
			{
				Fail(onResponse, ErrorType.NOT_CONNECTED, "Not connected to the game server");
				return;
			}
			try
			{
				_connection.Send(request);
			}
			catch (Exception e)
			{
				Fail(onResponse, ErrorType.SEND_ERROR, e.Message);
				LostConnection(false, e.Message);
				return;
			}
			LogMessage("[Gluon] Sent " + request.GetType().Name, LogLevel.LOG_LEVEL_DEBUG);
			_pending.Add(new PendingRequest(request.GetType().Name, responseType, onResponse, Now + timeout));
		}

		/** Answers onResponse with a failure in the next Think(). */
		internal void Fail(Action<AbstractGluonResponseMessage> onResponse, ErrorType errorType, string description)
		{
			ErrorResponse failure = new ErrorResponse();
			failure.status = GluonResponseStatus.FAILURE;
			failure.errorType = errorType;
			failure.description = description;
			failure.action = ErrorAction.DISCARD;
			_deferred.Enqueue(delegate() { onResponse(failure); });
		}

		/** Pumps the client on the main thread: connection events, responses, notifications, timeouts. */
		public void Think()
		{
			if (_connection != null)
			{
				EdgeConnection connection = _connection;
				foreach (Action connectionEvent in connection.TakeEvents())
				{
					if (connection != _connection)
					{
						break;
					}
					Run(connectionEvent);
				}
			}
			while (_deferred.Count > 0)
			{
				Run(_deferred.Dequeue());
			}
			double now = Now;
			for (int i = 0; i < _pending.Count; i++)
			{
				PendingRequest pending = _pending[i];
				if (pending.deadline <= now)
				{
					_pending.RemoveAt(i--);
					LogMessage("[Gluon] No response to " + pending.requestName + " in time", LogLevel.LOG_LEVEL_WARN);
					Fail(pending.onResponse, ErrorType.TIMEOUT, "No response to " + pending.requestName + " in time");
				}
			}
			while (_deferred.Count > 0)
			{
				Run(_deferred.Dequeue());
			}
		}

		public void AddMailMessageCallback(Action<MailMessageNotification> callback)
		{
			AddNotificationCallback(callback);
		}

		public void RemoveMailMessageCallback(Action<MailMessageNotification> callback)
		{
			RemoveNotificationCallback(callback);
		}

		/** Calls back every notification of type T (mail, chat, group, custom game server…) that the server sends. */
		public void AddNotificationCallback<T>(Action<T> callback) where T : AbstractGluonMessage
		{
			Delegate existing;
			_notificationCallbacks.TryGetValue(typeof(T), out existing);
			_notificationCallbacks[typeof(T)] = Delegate.Combine(existing, callback);
		}

		public void RemoveNotificationCallback<T>(Action<T> callback) where T : AbstractGluonMessage
		{
			Delegate existing;
			if (_notificationCallbacks.TryGetValue(typeof(T), out existing))
			{
				_notificationCallbacks[typeof(T)] = Delegate.Remove(existing, callback);
			}
		}

		public void LogMessage(string message, LogLevel level)
		{
			LogMessage(message, level, 0);
		}

		public void LogMessage(string message, LogLevel level, int systemId)
		{
			if (_log != null && (int)level >= _logLevel)
			{
				_log(message, level, systemId);
			}
		}

		public void OnException(Exception e, List<StackFrame> stack)
		{
			if (_onException != null)
			{
				_onException(e, stack);
			}
			else
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		private double Now
		{
			get { return _clock.Elapsed.TotalSeconds; }
		}

		private void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				List<StackFrame> frames = new List<StackFrame>();
				StackFrame[] thrown = new StackTrace(e, true).GetFrames();
				if (thrown != null)
				{
					frames.AddRange(thrown);
				}
				OnException(e, frames);
			}
		}

		private void OnOpened(bool success, string error)
		{
			_connected = success;
			if (success)
			{
				LogMessage("[Gluon] Connected", LogLevel.LOG_LEVEL_INFO);
			}
			else
			{
				_connection = null;
				loginError = ErrorType.NOT_CONNECTED;
				loginErrorDescription = error;
				LogMessage("[Gluon] Cannot connect: " + error, LogLevel.LOG_LEVEL_WARN);
			}
			List<Action<bool>> waiting = new List<Action<bool>>(_onConnected);
			_onConnected.Clear();
			foreach (Action<bool> onConnected in waiting)
			{
				Action<bool> callback = onConnected;
				Run(delegate() { callback(success); });
			}
			if (!success)
			{
				ReportDisconnect(DisconnectReason.NetworkError, error);
			}
		}

		private void OnFrame(EdgeMessageType code, byte[] document)
		{
			Type type = EdgeMessageTypes.GetTypeByCode(code);
			if (type == null)
			{
				LogMessage("[Gluon] Message with an unknown code '" + code + "' ignored", LogLevel.LOG_LEVEL_WARN);
				return;
			}
			object message = EdgeConnection.Decode(type, document);
			LogMessage("[Gluon] Received " + type.Name, LogLevel.LOG_LEVEL_DEBUG);
			if (type.Name.EndsWith("Response"))
			{
				DispatchResponse(type, (AbstractGluonResponseMessage)message);
			}
			else
			{
				DispatchNotification(type, message);
			}
		}

		private void DispatchResponse(Type type, AbstractGluonResponseMessage response)
		{
			for (int i = 0; i < _pending.Count; i++)
			{
				if (_pending[i].responseType == type || type == typeof(ErrorResponse))
				{
					PendingRequest pending = _pending[i];
					_pending.RemoveAt(i);
					pending.onResponse(response);
					return;
				}
			}
			LogMessage("[Gluon] " + type.Name + " answers no request that waits", LogLevel.LOG_LEVEL_WARN);
		}

		private void DispatchNotification(Type type, object notification)
		{
			if (notification is SessionNotification)
			{
				LogMessage("[Gluon] Connection session " + ((SessionNotification)notification).session, LogLevel.LOG_LEVEL_DEBUG);
			}
			else if (notification is PlayerAuthorized)
			{
				PlayerAuthorized authorized = (PlayerAuthorized)notification;
				if (string.IsNullOrEmpty(playerInfo.playerId))
				{
					playerInfo.playerId = authorized.playerId;
				}
				LogMessage("[Gluon] Player " + authorized.playerId + " authorized on " + authorized.edgeServerAddress, LogLevel.LOG_LEVEL_DEBUG);
			}
			else if (notification is ServiceAttached)
			{
				LogMessage("[Gluon] Service attached: " + ((ServiceAttached)notification).serviceType, LogLevel.LOG_LEVEL_DEBUG);
			}
			else if (notification is DisconnectionNotification)
			{
				_serverDisconnectReason = ((DisconnectionNotification)notification).reason;
			}
			Delegate callbacks;
			if (_notificationCallbacks.TryGetValue(type, out callbacks) && callbacks != null)
			{
				callbacks.DynamicInvoke(notification);
			}
		}

		private void OnClosed(bool byServer, string description)
		{
			LostConnection(byServer, _serverDisconnectReason ?? description);
		}

		private void LostConnection(bool byServer, string description)
		{
			if (_connection == null)
			{
				return;
			}
			LogMessage("[Gluon] Connection lost: " + description, LogLevel.LOG_LEVEL_WARN);
			CloseConnection(ErrorType.NOT_CONNECTED, "Connection lost: " + description);
			ReportDisconnect(byServer ? DisconnectReason.ServerDisconnected : DisconnectReason.NetworkError, description);
		}

		private void CloseConnection(ErrorType pendingError, string description)
		{
			if (_connection != null)
			{
				_connection.Close();
				_connection = null;
			}
			_connected = false;
			foreach (PendingRequest pending in _pending)
			{
				Fail(pending.onResponse, pendingError, description);
			}
			_pending.Clear();
			foreach (Action<bool> onConnected in _onConnected)
			{
				Action<bool> callback = onConnected;
				_deferred.Enqueue(delegate() { callback(false); });
			}
			_onConnected.Clear();
		}

		private void ReportDisconnect(DisconnectReason reason, string description)
		{
			if (_onDisconnect != null)
			{
				Action<DisconnectReason, string> onDisconnect = _onDisconnect;
				Run(delegate() { onDisconnect(reason, description); });
			}
		}
	}
}
