// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: players and their
// logins (device, session, email, Facebook), attributes and locks, profile, wallet and in-app receipts, time.
using System;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace GameServer
{
    public partial class EdgeServer
    {
        class Player
        {
            public string id, loginId, password, nickName, email, emailPassword, facebookId, pushToken, lockedBy;
            public DateTime lockDate;
            public readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
            public readonly Dictionary<int, long> currencies = new Dictionary<int, long>();
            public PlayerInfo Info { get { return new PlayerInfo(id, nickName); } }
        }

        class Receipt { public string id, providerType, data; public int currencyType; public ReceiptState state; }

        readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
        readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        readonly Dictionary<string, Receipt> _receipts = new Dictionary<string, Receipt>();
        readonly HashSet<string> _consumedPurchases = new HashSet<string>();
        int _nextPlayer = 1000;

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

        AbstractGluonResponseMessage Handle(Peer peer, AuthenticateEmailPlayerRequest r)
        {
            Player player = Find(p => p.email == r.email);
            if (player == null) return Fail<AuthenticateEmailPlayerResponse>(ErrorType.USER_NOT_FOUND, "No account " + r.email);
            if (player.emailPassword != r.password) return Fail<AuthenticateEmailPlayerResponse>(ErrorType.INVALID_PASSWORD, "Wrong password");
            return new AuthenticateEmailPlayerResponse { loginId = r.loginId, playerInfo = player.Info, session = LogIn(peer, player), expireTime = Expiry };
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

        // Attributes and locks
        List<PlayerAttribute> Attributes(Player player, List<string> names)
        {
            List<PlayerAttribute> list = new List<PlayerAttribute>();
            foreach (KeyValuePair<string, object> a in player.attributes)
                if (names == null || names.Count == 0 || names.Contains(a.Key)) list.Add(new PlayerAttribute(a.Key, a.Value));
            return list;
        }

        PlayerAndAttributes WithAttributes(Player player, List<string> names)
        {
            PlayerAndAttributes paa = new PlayerAndAttributes(player.Info);
            paa.attributes = Attributes(player, names);
            return paa;
        }

        static void Store(Player player, List<PlayerAttribute> attributes)
        {
            if (attributes != null) foreach (PlayerAttribute a in attributes) player.attributes[a.name] = a.value;
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<SetAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            Store(player, r.attributes);
            return new SetAttributesResponse { playerInfo = player.Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<GetAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            return new GetAttributesResponse { playerInfo = player.Info, attributes = Attributes(player, r.attributeNames) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAllAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<GetAllAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            return new GetAllAttributesResponse { playerInfo = player.Info, attributes = Attributes(player, null) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<DeleteAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            if (r.attributeNames != null) foreach (string name in r.attributeNames) player.attributes.Remove(name);
            return new DeleteAttributesResponse { playerInfo = player.Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteAllAttributesRequest r)
        {
            Player player = FindPlayer(r.playerId ?? peer.playerId);
            if (player == null) return Fail<DeleteAllAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            player.attributes.Clear();
            return new DeleteAllAttributesResponse { playerInfo = player.Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetAttributesForPlayersRequest r)
        {
            List<PlayerAndAttributes> done = new List<PlayerAndAttributes>();
            foreach (PlayerAndAttributes paa in r.playerAndAttributes ?? new List<PlayerAndAttributes>())
            {
                Player player = FindPlayer(paa.playerInfo == null ? null : paa.playerInfo.playerId);
                if (player == null) return Fail<SetAttributesForPlayersResponse>(ErrorType.PLAYER_NOT_FOUND, "No player");
                Store(player, paa.attributes);
                done.Add(WithAttributes(player, Names(paa.attributes)));
            }
            return new SetAttributesForPlayersResponse { playerAndAttributes = done };
        }

        static List<string> Names(List<PlayerAttribute> attributes)
        {
            List<string> names = new List<string>();
            if (attributes != null) foreach (PlayerAttribute a in attributes) names.Add(a.name);
            return names;
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAttributesForPlayersRequest r)
        {
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (string id in r.playerIds ?? new List<string>())
            {
                Player player = FindPlayer(id);
                if (player != null) list.Add(WithAttributes(player, r.attributeNames));
            }
            return new GetAttributesForPlayersResponse { playerAndAttributesList = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, LockAndGetAttributesRequest r)
        {
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (string id in r.playerIds ?? new List<string>())
            {
                Player player = FindPlayer(id);
                if (player == null) return Fail<LockAndGetAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + id);
                if (player.lockedBy != null && player.lockedBy != peer.playerId) return Fail<LockAndGetAttributesResponse>(ErrorType.LOCK_EXISTS, id + " is locked by " + player.lockedBy);
            }
            foreach (string id in r.playerIds ?? new List<string>())
            {
                Player player = FindPlayer(id);
                player.lockedBy = peer.playerId;
                player.lockDate = DateTime.UtcNow;
                list.Add(WithAttributes(player, r.attributeNames));
            }
            return new LockAndGetAttributesResponse { playerAndAttributes = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetAttributesAndUnlockRequest r)
        {
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (PlayerAndAttributes paa in r.playerAndAttributes ?? new List<PlayerAndAttributes>())
            {
                Player player = FindPlayer(paa.playerInfo == null ? null : paa.playerInfo.playerId);
                if (player == null) return Fail<SetAttributesAndUnlockResponse>(ErrorType.PLAYER_NOT_FOUND, "No player");
                if (player.lockedBy != peer.playerId) return Fail<SetAttributesAndUnlockResponse>(ErrorType.LOCK_EXISTS, player.id + " is not locked by you");
            }
            foreach (PlayerAndAttributes paa in r.playerAndAttributes ?? new List<PlayerAndAttributes>())
            {
                Player player = FindPlayer(paa.playerInfo.playerId);
                Store(player, paa.attributes);
                player.lockedBy = null;
                list.Add(WithAttributes(player, Names(paa.attributes)));
            }
            return new SetAttributesAndUnlockResponse { playerAndAttributes = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetPlayersWhoLockedMeRequest r)
        {
            List<LockDetail> details = new List<LockDetail>();
            Player me = Me(peer);
            if (me.lockedBy != null) details.Add(new LockDetail(FindPlayer(me.lockedBy).Info, me.lockDate, Attributes(me, r.attributeNames)));
            return new GetPlayersWhoLockedMeResponse { lockDetails = Page(details, r.firstResult, r.maxResultsToReturn) };
        }

        static List<T> Page<T>(List<T> list, int first, int count)
        {
            if (first < 0) first = 0;
            if (count <= 0) count = int.MaxValue;
            List<T> page = new List<T>();
            for (int i = first; i < list.Count && page.Count < count; i++) page.Add(list[i]);
            return page;
        }

        // Profile
        AbstractGluonResponseMessage Handle(Peer peer, CheckNickNameRequest r)
        {
            if (string.IsNullOrEmpty(r.nickName) || Find(p => p.nickName == r.nickName) != null)
                return Failure(new CheckNickNameResponse { nickName = r.nickName }, ErrorType.ACCOUNT_NAME_TAKEN, "The nickname is taken");
            return new CheckNickNameResponse { nickName = r.nickName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ChangeNickNameRequest r)
        {
            Player me = Me(peer);
            if (string.IsNullOrEmpty(r.proposedName) || Find(p => p.nickName == r.proposedName && p != me) != null)
                return Failure(new ChangeNickNameResponse { suggestedNames = new List<string> { r.proposedName + "1", r.proposedName + "2" } }, ErrorType.ACCOUNT_NAME_TAKEN, "The nickname is taken");
            if (r.currentName != null && r.currentName != me.nickName) return Fail<ChangeNickNameResponse>(ErrorType.CURRENT_NICKNAME_INVALID, "The current nickname is " + me.nickName);
            me.nickName = r.proposedName;
            return new ChangeNickNameResponse { suggestedNames = new List<string>() };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SearchForPlayersRequest r)
        {
            List<DetailedPlayerInfo> found = new List<DetailedPlayerInfo>();
            foreach (Player p in _players.Values)
            {
                string key = r.playerCredentialType == PlayerCredentialType.PLAYER_ID ? p.id
                    : r.playerCredentialType == PlayerCredentialType.NICKNAME ? p.nickName
                    : r.playerCredentialType == PlayerCredentialType.EMAIL ? p.email
                    : r.playerCredentialType == PlayerCredentialType.FACEBOOK ? p.facebookId : p.loginId;
                if (key == null || r.identifiers == null || !r.identifiers.Contains(key)) continue;
                if (r.maxPlayersToReturn > 0 && found.Count >= r.maxPlayersToReturn) break;
                DetailedPlayerInfo info = new DetailedPlayerInfo { playerId = p.id, nickName = p.nickName, credentials = new List<ExternalCredential>() };
                if (p.email != null) info.credentials.Add(new ExternalCredential { credentialType = PlayerCredentialType.EMAIL, credentialId = p.email });
                if (p.facebookId != null) info.credentials.Add(new ExternalCredential { credentialType = PlayerCredentialType.FACEBOOK, credentialId = p.facebookId });
                found.Add(info);
            }
            return new SearchForPlayersResponse { players = found };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetPlayersOnlineRequest r)
        {
            List<PlayerInfo> online = new List<PlayerInfo>();
            foreach (string id in r.playerIds ?? new List<string>()) if (IsOnline(id) && FindPlayer(id) != null) online.Add(FindPlayer(id).Info);
            return new GetPlayersOnlineResponse { players = online };
        }

        AbstractGluonResponseMessage Handle(Peer peer, RegisterPushNotificationTokenRequest r)
        {
            Me(peer).pushToken = r.pushNotificationDeviceToken;
            return new RegisterPushNotificationTokenResponse();
        }

        AbstractGluonResponseMessage Handle(Peer peer, SendIOSPlayerPushNotificationRequest r)
        {
            Player player = FindPlayer(r.playerId);
            if (player == null) return Fail<SendIOSPlayerPushNotificationResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            return new SendIOSPlayerPushNotificationResponse();
        }

        // Wallet and in-app purchases
        List<Currency> Currencies(Player player)
        {
            List<Currency> list = new List<Currency>();
            foreach (KeyValuePair<int, long> c in player.currencies) list.Add(new Currency(c.Key, c.Value));
            return list;
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetCurrenciesRequest r)
        {
            Player me = Me(peer);
            if (r.currencies != null) foreach (Currency c in r.currencies) me.currencies[c.type] = c.value;
            return new SetCurrenciesResponse { playerInfo = me.Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetCurrenciesRequest r)
        {
            Player me = Me(peer);
            return new GetCurrenciesResponse { playerInfo = me.Info, currencies = Currencies(me) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ApplyCurrencyDeltaRequest r)
        {
            Player me = Me(peer);
            long value;
            me.currencies.TryGetValue(r.currencyType, out value);
            if (value + r.delta < 0) return Fail<ApplyCurrencyDeltaResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "Not enough currency " + r.currencyType);
            me.currencies[r.currencyType] = value + r.delta;
            return new ApplyCurrencyDeltaResponse { playerInfo = me.Info, currency = new Currency(r.currencyType, value + r.delta) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, CreateWalletReceiptRequest r)
        {
            Receipt receipt = new Receipt { id = Guid.NewGuid().ToString("N"), currencyType = r.currencyType, providerType = r.providerType, data = r.receiptData, state = r.initialState };
            _receipts[receipt.id] = receipt;
            return new CreateWalletReceiptResponse { playerInfo = Me(peer).Info, currencyType = r.currencyType, providerType = r.providerType, receiptId = receipt.id, initialState = r.initialState };
        }

        // A receipt is valid until it is consumed; its product is what the receipt names before ':' (else the receipt).
        static string ProductOf(string receipt)
        {
            int colon = receipt.IndexOf(':');
            return colon > 0 ? receipt.Substring(0, colon) : receipt;
        }

        AbstractGluonResponseMessage Handle(Peer peer, ValidateInAppPurchaseRequest r)
        {
            if (string.IsNullOrEmpty(r.receipt)) return Fail<ValidateInAppPurchaseResponse>(ErrorType.IAP_INVALID, "Empty receipt");
            if (_consumedPurchases.Contains(r.receipt)) return Failure(new ValidateInAppPurchaseResponse { valid = false, productId = ProductOf(r.receipt), playerInfo = Me(peer).Info }, ErrorType.IAP_ALREADY_CONSUMED, "Already consumed");
            return new ValidateInAppPurchaseResponse { valid = true, productId = ProductOf(r.receipt), playerInfo = Me(peer).Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ConsumeInAppPurchaseRequest r)
        {
            if (string.IsNullOrEmpty(r.receipt)) return Fail<ConsumeInAppPurchaseResponse>(ErrorType.IAP_INVALID, "Empty receipt");
            if (!_consumedPurchases.Add(r.receipt)) return Fail<ConsumeInAppPurchaseResponse>(ErrorType.IAP_ALREADY_CONSUMED, "Already consumed");
            return new ConsumeInAppPurchaseResponse { consumed = true, whenConsumed = DateTime.UtcNow, playerInfo = Me(peer).Info, productId = ProductOf(r.receipt) };
        }
    }
}
