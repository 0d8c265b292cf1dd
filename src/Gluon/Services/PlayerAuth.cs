using System;

namespace zenmetor.Gluon
{
    /// <summary>
    /// Contains the request parameters needed to authenticate a player.
    /// </summary>
    [Serializable]
    public class AuthenticatePlayerRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticatePlayerRequest"/> class.
        /// </summary>
        /// <param name="loginId">The name of the player to authenticate.</param>
        /// <param name="password">The password of the player to authenticate.</param>
        public AuthenticatePlayerRequest(string loginId, string password, string gameId)
        {
            this.loginId = loginId;
            this.password = password;
            this.gameId = gameId;
            // Every request constructor in this file sets protocolVersion to 1 and
            // clientSdkVersion to "2.0.4". Callers never supply them, so changing either means
            // changing every constructor here.
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            // Set explicitly, so this overload equals the passthrough overload called with null.
            this.passthrough = null;
        }

        /// <summary>
        /// Identical to the three-argument constructor except that passthrough is taken from the
        /// caller.
        /// </summary>
        public AuthenticatePlayerRequest(string loginId, string password, string gameId, string passthrough)
        {
            this.loginId = loginId;
            this.password = password;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Gets the name of the player to authenticate.
        /// </summary>
        public string loginId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the password of the player to authenticate.
        /// </summary>
        public string password
        {
            get;
            set;
        }

        public string gameId
        {
            get;
            set;
        }

        /// <summary>
        /// Bson writes every readable public property under its exact name, so these lowercase
        /// names are the wire keys. Renaming one changes the message format.
        /// </summary>
        public int protocolVersion
        {
            get;
            set;
        }

        public string clientSdkVersion
        {
            get;
            set;
        }
        
        /// <summary>
        /// One field per line with a two-space indent, matching the layout of the response classes.
        /// </summary>
        override public string ToString()
        {
            string str = "AuthenticatePlayerRequest: \n  loginId: " + loginId + "\n  password: " + password + "\n  gameId: " + gameId + "\n  protocolVersion: " + protocolVersion + "\n  clientSdkVersion: " + clientSdkVersion + "\n  passthrough: " + passthrough;
            return str;
        }
    }

    /// <summary>
    /// Contains the response parameters to a player authentication request.
    /// </summary>
    [Serializable]
    public class AuthenticatePlayerResponse : AbstractGluonResponseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticatePlayerResponse"/> class.
        /// </summary>
        public AuthenticatePlayerResponse()
        {
        }

        /// <summary>
        /// Gets the name of the player that got authenticated.
        /// </summary>
        public String loginId
        {
            // Setters are needed because Bson fills responses through PropertyInfo.SetValue by
            // property name. It creates the instance with Activator.CreateInstance, which uses the
            // empty public constructor.
            get;
            set;
        }

        /// <summary>
        /// Gets the information for the player that got authenticated.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the session id for the current player session, to be used for
        /// authenticating session based calls to the server.
        /// </summary>
        public String session
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the <see cref="System.DateTime"/> for when the current session will expire.
        /// </summary>
        public DateTime expireTime
        {
            // When read by Bson from a UTC date or Int64 field, this holds local time, because the
            // conversion calls ToLocalTime.
            get;
            set;
        }
        
        override public string ToString()
        {
            // playerInfo starts on its own line, so its own ToString decides the indentation. A
            // null playerInfo or session prints as an empty string.
            string str = "AuthenticatePlayerResponse: \n  loginId: " + loginId + "\n  playerInfo: \n" + playerInfo + "\n  session: " + session + "\n  expireTime: " + expireTime + "\n  " + StatusToString();
            return str;
        }
    }


    /// <summary>
    /// Contains the request parameters needed to create a player.
    /// </summary>
    [Serializable]
    public class CreatePlayerRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.CreatePlayerRequest"/> class.
        /// </summary>
        /// <param name="loginId">The player name of the new player to be created.</param>
        /// <param name="password">The password of the new player to be created.</param>
        public CreatePlayerRequest(string loginId, string password, string gameId)
        {
            this.loginId = loginId;
            this.password = password;
            this.gameId = gameId;
            this.protocolVersion = 1;
            // Same fixed protocolVersion and clientSdkVersion as the authentication requests.
            this.clientSdkVersion = "2.0.4";
            this.passthrough = null;
        }

        public CreatePlayerRequest(string loginId, string password, string gameId, string passthrough)
        {
            this.loginId = loginId;
            this.password = password;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Gets the player name of the new player to be created.
        /// </summary>
        public string loginId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the password of the new player to be created.
        /// </summary>
        public string password
        {
            get;
            set;
        }

        public string gameId
        {
            get;
            set;
        }

        public int protocolVersion
        {
            get;
            set;
        }

        public string clientSdkVersion
        {
            get;
            set;
        }

        override public string ToString()
        {
            string str = "CreatePlayerRequest: \n  loginId: " + loginId + "\n  password: " + password + "\n  gameId: " + gameId + "\n  protocolVersion: " + protocolVersion + "\n  clientSdkVersion: " + clientSdkVersion + "\n  passthrough: " + passthrough;
            return str;
        }
    }
    /// <summary>
    /// Contains the response parameters to a player account creation request.
    /// </summary>
    [Serializable]
    public class CreatePlayerResponse : AbstractGluonResponseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.CreatePlayerResponse"/> class.
        /// </summary>
        public CreatePlayerResponse()
        {
        }
        /// <summary>
        /// Gets the session id for the current player session created along with the new player.
        /// </summary>
        public String session
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the information for the player that got created.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the <see cref="System.DateTime"/> for when the new player session will expire.
        /// </summary>
        public DateTime expireTime
        {
            get;
            set;
        }

        override public string ToString()
        {
            // There is no loginId line because this response has no such property.
            string str = "CreatePlayerResponse: \n  session: " + session + "\n  playerInfo: \n" + playerInfo + "\n  expireTime: " + expireTime + "\n  " + StatusToString();
            return str;
        }
    }

    /// <summary>
    /// Contains the request parameters needed to authenticate a player via facebook.
    /// </summary>
    [Serializable]
    public class AuthenticateFacebookPlayerRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticateFacebookPlayerRequest"/> class.
        /// </summary>
        public AuthenticateFacebookPlayerRequest(string loginId, string accessToken, string clientId, string clientSecret, string gameId)
        {
            this.loginId = loginId;
            this.accessToken = accessToken;
            this.clientId = clientId;
            // clientSecret is kept and written as given, and ToString prints it unchanged.
            this.clientSecret = clientSecret;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = null;
        }

        public AuthenticateFacebookPlayerRequest(string loginId, string accessToken, string clientId, string clientSecret, string gameId, string passthrough)
        {
            this.loginId = loginId;
            this.accessToken = accessToken;
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Gets the name of the player to authenticate.
        /// </summary>
        public string loginId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the facebook access token of the player to authenticate.
        /// </summary>
        public string accessToken
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the facebook client id associated with this player.
        /// </summary>
        public string clientId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the facebook client secret associated with this player.
        /// </summary>
        public string clientSecret
        {
            get;
            set;
        }

        public string gameId
        {
            get;
            set;
        }

        public int protocolVersion
        {
            get;
            set;
        }

        public string clientSdkVersion
        {
            get;
            set;
        }
        override public string ToString()
        {
            // Prints accessToken and clientSecret as held, alongside the other fields.
            string str = "AuthenticateFacebookPlayerRequest: \n  loginId: " + loginId + "\n  accessToken: " + accessToken + "\n  clientId: " + clientId + "\n  clientSecret: " + clientSecret + "\n  gameId: " + gameId + "\n  protocolVersion: " + protocolVersion + "\n  clientSdkVersion: " + clientSdkVersion + "\n  passthrough: " + passthrough;
            return str;
        }
    }

    /// <summary>
    /// Contains the response parameters to a facebook player authentication request.
    /// </summary>
    [Serializable]
    public class AuthenticateFacebookPlayerResponse : AbstractGluonResponseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticateFacebookPlayerResponse"/> class.
        /// </summary>
        public AuthenticateFacebookPlayerResponse()
        {
        }

        /// <summary>
        /// Gets the session id for the current player session, to be used for
        /// authenticating session based calls to the server.
        /// </summary>
        public String session
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the information for the player that got authenticated.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the name of the player that got authenticated.
        /// </summary>
        public String loginId
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the <see cref="System.DateTime"/> for when the current session will expire.
        /// </summary>
        public DateTime expireTime
        {
            get;
            set;
        }

        override public string ToString()
        {
            // Same layout as AuthenticatePlayerResponse, with session listed before playerInfo.
            string str = "AuthenticateFacebookPlayerResponse: \n  session: " + session + "\n  playerInfo: \n" + playerInfo + "\n  loginId: " + loginId + "\n  expireTime: " + expireTime + "\n  " + StatusToString();
            return str;
        }
    }

    /// <summary>
    /// Contains the request parameters needed to register a player via facebook.
    /// </summary>
    [Serializable]
    public class RegisterFacebookPlayerRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.RegisterFacebookPlayerRequest"/> class.
        /// </summary>
        public RegisterFacebookPlayerRequest(string loginId, string accessToken, string clientId, string clientSecret, string gameId)
        {
            this.loginId = loginId;
            this.accessToken = accessToken;
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = null;
        }

        public RegisterFacebookPlayerRequest(string loginId, string accessToken, string clientId, string clientSecret, string gameId, string passthrough)
        {
            this.loginId = loginId;
            this.accessToken = accessToken;
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Gets the name of the player to register.
        /// </summary>
        public string loginId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the facebook access token of the player to register.
        /// </summary>
        public string accessToken
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the facebook client id associated with this player.
        /// </summary>
        public string clientId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the facebook client secret associated with this player.
        /// </summary>
        public string clientSecret
        {
            get;
            set;
        }

        public string gameId
        {
            get;
            set;
        }

        public int protocolVersion
        {
            get;
            set;
        }

        public string clientSdkVersion
        {
            get;
            set;
        }
        override public string ToString()
        {
            string str = "RegisterFacebookPlayerRequest: \n  loginId: " + loginId + "\n  accessToken: " + accessToken + "\n  clientId: " + clientId + "\n  clientSecret: " + clientSecret + "\n  gameId: " + gameId + "\n  protocolVersion: " + protocolVersion + "\n  clientSdkVersion: " + clientSdkVersion + "\n  passthrough: " + passthrough;
            return str;
        }
    }

    /// <summary>
    /// Contains the response parameters to a facebook player registration request.
    /// </summary>
    [Serializable]
    public class RegisterFacebookPlayerResponse : AbstractGluonResponseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.RegisterFacebookPlayerResponse"/> class.
        /// </summary>
        public RegisterFacebookPlayerResponse()
        {
        }

        /// <summary>
        /// Gets the session id for the current player session, to be used for
        /// authenticating session based calls to the server.
        /// </summary>
        public String session
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the information for the player that got registered.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the name of the player that got registered.
        /// </summary>
        public String loginId
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the <see cref="System.DateTime"/> for when the current session will expire.
        /// </summary>
        public DateTime expireTime
        {
            get;
            set;
        }

        override public string ToString()
        {
            // Field order matches AuthenticateFacebookPlayerResponse.
            string str = "RegisterFacebookPlayerResponse: \n  session: " + session + "\n  playerInfo: \n" + playerInfo + "\n  loginId: " + loginId + "\n  expireTime: " + expireTime + "\n  " + StatusToString();
            return str;
        }
    }

    /// <summary>
    /// Contains the request parameters needed to authenticate a player via email/password.
    /// </summary>
    [Serializable]
    public class AuthenticateEmailPlayerRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticateEmailPlayerRequest"/> class.
        /// </summary>
        /// <param name="loginId">The player name to use in creating new account and/or updating account.</param>
        /// <param name="email">The email of the player to authenticate.</param>
        /// <param name="password">The password of the player to authenticate.</param>
        public AuthenticateEmailPlayerRequest(string loginId, string email, string password, string gameId)
        {
            this.loginId = loginId;
            this.email = email;
            // The password is kept as returned by Common.EncodeMD5, not as given. The property and
            // ToString show that encoded value, and assigning password later skips the encoding.
            this.password = Common.EncodeMD5(password);
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = null;
        }

        public AuthenticateEmailPlayerRequest(string loginId, string email, string password, string gameId, string passthrough)
        {
            this.loginId = loginId;
            this.email = email;
            // Encoded the same way as in the four-argument constructor, so both overloads send the
            // same password value.
            this.password = Common.EncodeMD5(password);
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Gets the name of the player to authenticate.
        /// </summary>
        public string loginId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the email of the player to authenticate.
        /// </summary>
        public string email
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the password of the player to authenticate.
        /// </summary>
        public string password
        {
            get;
            set;
        }

        public string gameId
        {
            get;
            set;
        }

        public int protocolVersion
        {
            get;
            set;
        }

        public string clientSdkVersion
        {
            get;
            set;
        }

        override public string ToString()
        {
            string str = "AuthenticateEmailPlayerRequest: \n  loginId: " + loginId + "\n  email: " + email + "\n  password: " + password + "\n  gameId: " + gameId + "\n  protocolVersion: " + protocolVersion + "\n  clientSdkVersion: " + clientSdkVersion + "\n  passthrough: " + passthrough;
            return str;
        }
    }

    /// <summary>
    /// Contains the response parameters to an email player authentication request.
    /// </summary>
    [Serializable]
    public class AuthenticateEmailPlayerResponse : AbstractGluonResponseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticateEmailPlayerResponse"/> class.
        /// </summary>
        public AuthenticateEmailPlayerResponse()
        {
        }

        /// <summary>
        /// Gets the session id for the current player session, to be used for
        /// authenticating session based calls to the server.
        /// </summary>
        public String session
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the information for the player that got authenticated.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the name of the player that got authenticated.
        /// </summary>
        public String loginId
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the <see cref="System.DateTime"/> for when the current session will expire.
        /// </summary>
        public DateTime expireTime
        {
            get;
            set;
        }

        override public string ToString()
        {
            // Field order matches AuthenticateFacebookPlayerResponse.
            string str = "AuthenticateEmailPlayerResponse: \n  session: " + session + "\n  playerInfo: \n" + playerInfo + "\n  loginId: " + loginId + "\n  expireTime: " + expireTime + "\n  " + StatusToString();
            return str;
        }
    }

    /// <summary>
    /// Contains the request parameters needed to authenticate a player via an existing session.
    /// </summary>
    [Serializable]
    public class AuthenticateSessionRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticateSessionRequest"/> class.
        /// </summary>
        /// <param name="loginId">The name of the player to authenticate.</param>
        /// <param name="sessionId">The session id of the player to authenticate.</param>
        public AuthenticateSessionRequest(string loginId, string sessionId, string gameId)
        {
            this.loginId = loginId;
            // The request field is named sessionId, while the responses use session, so the two
            // wire keys differ.
            this.sessionId = sessionId;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = null;
        }

        public AuthenticateSessionRequest(string loginId, string sessionId, string gameId, string passthrough)
        {
            this.loginId = loginId;
            this.sessionId = sessionId;
            this.gameId = gameId;
            this.protocolVersion = 1;
            this.clientSdkVersion = "2.0.4";
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Gets the name of the player to authenticate.
        /// </summary>
        public string loginId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the session id of the player to authenticate.
        /// </summary>
        public string sessionId
        {
            get;
            set;
        }

        public string gameId
        {
            get;
            set;
        }

        public int protocolVersion
        {
            get;
            set;
        }

        public string clientSdkVersion
        {
            get;
            set;
        }


        override public string ToString()
        {
            string str = "AuthenticateSessionRequest: \n  loginId: " + loginId + "\n  sessionId: " + sessionId + "\n  gameId: " + gameId + "\n  protocolVersion: " + protocolVersion + "\n  clientSdkVersion: " + clientSdkVersion + "\n  passthrough: " + passthrough;
            return str;
        }
    }

    /// <summary>
    /// Contains the response parameters to a session authentication request.
    /// </summary>
    [Serializable]
    public class AuthenticateSessionResponse : AbstractGluonResponseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="zenmetor.Gluon.AuthenticateSessionResponse"/> class.
        /// </summary>
        public AuthenticateSessionResponse()
        {
        }

        /// <summary>
        /// Gets the session id for the current player session, to be used for
        /// authenticating session based calls to the server.
        /// </summary>
        public String session
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the information for the player that got authenticated.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the name of the player that got authenticated.
        /// </summary>
        public String loginId
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the <see cref="System.DateTime"/> for when the current session will expire.
        /// </summary>
        public DateTime expireTime
        {
            get;
            set;
        }

        override public string ToString()
        {
            // Field order matches AuthenticateFacebookPlayerResponse.
            string str = "AuthenticateSessionResponse: \n  session: " + session + "\n  playerInfo: \n" + playerInfo + "\n  loginId: " + loginId + "\n  expireTime: " + expireTime + "\n  " + StatusToString();
            return str;
        }
    }
}
