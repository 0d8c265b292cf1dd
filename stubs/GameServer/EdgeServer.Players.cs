// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: players and their
// logins (device, session, email, Facebook), time, the attributes the gift is kept in, and the receipt validator.
// The players, their sessions and attributes are kept in StateFile (JSON) across starts, where one is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using zenmetor.Gluon;

namespace GameServer
{
    public partial class EdgeServer
    {
        class Player
        {
            public string id, loginId, password, nickName, email, emailPassword, facebookId;
            public Dictionary<string, object> attributes = new Dictionary<string, object>();
            [JsonIgnore] public PlayerInfo Info { get { return new PlayerInfo(id, nickName); } }
        }

        readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
        readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        int _nextPlayer = 1000;

        /// <summary>The file that keeps the players, their sessions and attributes across starts; none: in memory only.</summary>
        public string StateFile { get; set; }

        class State
        {
            public Dictionary<string, Player> players;
            public Dictionary<string, string> sessions;
            public int nextPlayer;
        }

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        void Load()
        {
            if (StateFile == null || !File.Exists(StateFile)) return;
            State state = JsonSerializer.Deserialize<State>(File.ReadAllText(StateFile), Json);
            foreach (Player player in state.players.Values)
            {
                foreach (string name in new List<string>(player.attributes.Keys)) player.attributes[name] = Plain((JsonElement)player.attributes[name]);
                _players[player.id] = player;
            }
            foreach (KeyValuePair<string, string> session in state.sessions) _sessions[session.Key] = session.Value;
            _nextPlayer = state.nextPlayer;
        }

        void Save()
        {
            if (StateFile != null) File.WriteAllText(StateFile, JsonSerializer.Serialize(new State { players = _players, sessions = _sessions, nextPlayer = _nextPlayer }, Json));
        }

        // An attribute's value as it was set (a number or a text), not as the JSON reader holds it.
        static object Plain(JsonElement value)
        {
            int number;
            if (value.ValueKind == JsonValueKind.Number) return value.TryGetInt32(out number) ? (object)number : value.GetDouble();
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        Player FindPlayer(string playerId)
        {
            Player player;
            return playerId != null && _players.TryGetValue(playerId, out player) ? player : null;
        }

        Player Find(Func<Player, bool> match)
        {
            foreach (Player player in _players.Values) if (match(player)) return player;
            return null;
        }

        Player Me(Peer peer) { return FindPlayer(peer.playerId); }

        Player NewPlayer(string loginId)
        {
            Player player = new Player { id = "P" + (_nextPlayer++), loginId = loginId };
            player.nickName = "Soldier" + player.id.Substring(1);
            if (NewPlayerGift > 0) player.attributes["player_hc_gift"] = NewPlayerGift;
            _players[player.id] = player;
            Console.WriteLine("game server: new player " + player.id);
            return player;
        }

        // Logs the connection in as the player; the session it answers lets the player back in later.
        string LogIn(Peer peer, Player player)
        {
            peer.playerId = player.id;
            string session = Guid.NewGuid().ToString("N");
            _sessions[session] = player.id;
            Send(peer, new PlayerAuthorized(player.id, Address));
            return session;
        }

        static DateTime Expiry { get { return DateTime.UtcNow.AddDays(1); } }

        AbstractGluonResponseMessage Handle(Peer peer, AuthenticatePlayerRequest r)
        {
            Player player = Find(p => p.loginId == r.loginId && p.password != null);
            if (player == null) return Fail<AuthenticatePlayerResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.loginId);
            if (player.password != r.password) return Fail<AuthenticatePlayerResponse>(ErrorType.AUTHENTICATION_FAILURE, "Wrong password");
            return new AuthenticatePlayerResponse { loginId = r.loginId, playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
        }

        AbstractGluonResponseMessage Handle(Peer peer, CreatePlayerRequest r)
        {
            if (string.IsNullOrEmpty(r.loginId) || string.IsNullOrEmpty(r.password)) return Fail<CreatePlayerResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "loginId and password are needed");
            if (Find(p => p.loginId == r.loginId && p.password != null) != null) return Fail<CreatePlayerResponse>(ErrorType.PLAYER_ALREADY_EXISTS, r.loginId + " exists");
            Player player = NewPlayer(r.loginId);
            player.password = r.password;
            return new CreatePlayerResponse { playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
        }

        AbstractGluonResponseMessage Handle(Peer peer, AuthenticateSessionRequest r)
        {
            string playerId;
            if (r.sessionId == null || !_sessions.TryGetValue(r.sessionId, out playerId)) return Fail<AuthenticateSessionResponse>(ErrorType.INVALID_SESSION, "Unknown session");
            Player player = FindPlayer(playerId);
            Console.WriteLine("game server: player " + player.id + " logs in by session");
            return new AuthenticateSessionResponse { loginId = r.loginId, playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
        }

        AbstractGluonResponseMessage Handle(Peer peer, RegisterEmailPlayerRequest r)
        {
            if (Find(p => p.email == r.email) != null) return Fail<RegisterEmailPlayerResponse>(ErrorType.ACCOUNT_NAME_TAKEN, r.email + " is registered");
            Player player = Find(p => p.loginId == r.loginId) ?? NewPlayer(r.loginId);
            player.email = r.email;
            player.emailPassword = r.password;
            return new RegisterEmailPlayerResponse { loginId = r.loginId, playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ForgotEmailPasswordRequest r)
        {
            if (Find(p => p.email == r.email) == null) return Fail<ForgotEmailPasswordResponse>(ErrorType.USER_NOT_FOUND, "No account " + r.email);
            return new ForgotEmailPasswordResponse();
        }

        AbstractGluonResponseMessage Handle(Peer peer, UpdateEmailPasswordRequest r)
        {
            Player player = Find(p => p.email == r.email);
            if (player == null) return Fail<UpdateEmailPasswordResponse>(ErrorType.USER_NOT_FOUND, "No account " + r.email);
            if (player.emailPassword != r.oldPassword) return Fail<UpdateEmailPasswordResponse>(ErrorType.INVALID_PASSWORD, "Wrong password");
            player.emailPassword = r.newPassword;
            return new UpdateEmailPasswordResponse();
        }

        AbstractGluonResponseMessage Handle(Peer peer, AuthenticateFacebookPlayerRequest r)
        {
            if (string.IsNullOrEmpty(r.accessToken)) return Fail<AuthenticateFacebookPlayerResponse>(ErrorType.FACEBOOK_CREDENTIAL_VALIDATION_ERROR, "No access token");
            Player player = Find(p => p.facebookId == r.clientId);
            if (player == null) return Fail<AuthenticateFacebookPlayerResponse>(ErrorType.CREDENTIAL_NOT_FOUND, "No player with Facebook id " + r.clientId);
            return new AuthenticateFacebookPlayerResponse { loginId = r.loginId, playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
        }

        AbstractGluonResponseMessage Handle(Peer peer, RegisterFacebookPlayerRequest r)
        {
            if (string.IsNullOrEmpty(r.accessToken)) return Fail<RegisterFacebookPlayerResponse>(ErrorType.FACEBOOK_CREDENTIAL_VALIDATION_ERROR, "No access token");
            Player player = Find(p => p.loginId == r.loginId) ?? NewPlayer(r.loginId);
            Player holder = Find(p => p.facebookId == r.clientId);
            if (holder != null && holder != player) return Fail<RegisterFacebookPlayerResponse>(ErrorType.CREDENTIAL_ATTACHED_TO_DIFFERENT_PLAYER, "Facebook id " + r.clientId + " belongs to " + holder.id);
            player.facebookId = r.clientId;
            return new RegisterFacebookPlayerResponse { loginId = r.loginId, playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetCurrentUTCTimeRequest r)
        {
            return new GetCurrentUTCTimeResponse { time = DateTime.UtcNow };
        }

        // Attributes (the gift)
        List<PlayerAttribute> Attributes(Player player, List<string> names)
        {
            List<PlayerAttribute> list = new List<PlayerAttribute>();
            foreach (KeyValuePair<string, object> a in player.attributes)
                if (names == null || names.Count == 0 || names.Contains(a.Key)) list.Add(new PlayerAttribute(a.Key, a.Value));
            return list;
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<GetAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            return new GetAttributesResponse { playerInfo = player.Info, attributes = Attributes(player, r.attributeNames) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<DeleteAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            if (r.attributeNames != null) foreach (string name in r.attributeNames) player.attributes.Remove(name);
            return new DeleteAttributesResponse { playerInfo = player.Info };
        }

        // The receipt validator: as a licence server would, it finds no receipt valid.
        AbstractGluonResponseMessage Handle(Peer peer, ValidateInAppPurchaseRequest r)
        {
            return new ValidateInAppPurchaseResponse { valid = false, playerInfo = Me(peer).Info };
        }
    }
}
