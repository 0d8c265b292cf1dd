using System;
using System.Collections.Generic;
using Xunit;
using zenmetor.Gluon;

// Each call of the Gluon client library sends its request to the game-server stand-in and gets its typed response
// (or its error); a get returns what a set stored.
public class GluonLibraryTests
{
    static string Me { get { return Gluon.Instance.playerInfo.playerId; } }

    static string LoggedIn()
    {
        Online.Init();
        Assert.True(Online.Login());
        return Me;
    }

    [Fact]
    public void ServerTime()
    {
        Online.Init();
        bool connected = false;
        Gluon.Instance.Connect(ok => connected = ok);
        Online.Pump(() => connected);
        GetCurrentUTCTimeMessage message = new GetCurrentUTCTimeMessage();
        bool answered = false;
        message.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.True(message.succeeded);
        Assert.InRange((message.response.time.ToUniversalTime() - DateTime.UtcNow).TotalSeconds, -5, 5);
    }

    [Fact]
    public void CallsWithAMissingFieldAreRefusedByValidateRequest()
    {
        LoggedIn();
        GetCatalogMessage catalog = new GetCatalogMessage();
        bool answered = false;
        catalog.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.False(catalog.succeeded);
        Assert.Equal(ErrorType.INVALID_REQUEST_PARAMETERS, catalog.response.errorType);

        GetCalendarEventMessage calendar = new GetCalendarEventMessage(null, "event", 0);
        answered = false;
        calendar.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal(ErrorType.INVALID_REQUEST_PARAMETERS, calendar.response.errorType);

        AuthenticateFacebookPlayerMessage facebook = new AuthenticateFacebookPlayerMessage("login", null, "id", "secret", "normandy");
        answered = false;
        facebook.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal(ErrorType.INVALID_REQUEST_PARAMETERS, facebook.response.errorType);
        Assert.Contains(Online.Log, line => line.Contains("AuthenticateFacebookPlayerRequest refused"));
    }

    [Fact]
    public void RequestsNeedALogin()
    {
        Online.Init();
        bool connected = false;
        Gluon.Instance.Connect(ok => connected = ok);
        Online.Pump(() => connected);
        Assert.Equal(ErrorType.NOT_LOGGED_IN, Online.Call<GetCurrenciesRequest, GetCurrenciesResponse>(new GetCurrenciesRequest()).response.errorType);
    }

    [Fact]
    public void PlayerAttributesAndLocks()
    {
        string me = LoggedIn();
        Online.Ok<SetAttributesRequest, SetAttributesResponse>(new SetAttributesRequest(me, new List<PlayerAttribute> { new PlayerAttribute("rank", 7), new PlayerAttribute("title", "Sergeant"), new PlayerAttribute("xp", 12345678901L) }));
        GetAttributesResponse got = Online.Ok<GetAttributesRequest, GetAttributesResponse>(new GetAttributesRequest(me, new List<string> { "rank", "xp" }));
        Assert.Equal(2, got.attributes.Count);
        Assert.Equal(7, got.attributes.Find(a => a.name == "rank").value);
        Assert.Equal(12345678901L, got.attributes.Find(a => a.name == "xp").value);
        Assert.Equal(3, Online.Ok<GetAllAttributesRequest, GetAllAttributesResponse>(new GetAllAttributesRequest(me)).attributes.Count);

        Online.Ok<DeleteAttributesRequest, DeleteAttributesResponse>(new DeleteAttributesRequest(me, new List<string> { "title" }));
        Assert.Equal(2, Online.Ok<GetAllAttributesRequest, GetAllAttributesResponse>(new GetAllAttributesRequest(me)).attributes.Count);

        PlayerAndAttributes paa = new PlayerAndAttributes(new PlayerInfo(me));
        paa.attributes.Add(new PlayerAttribute("medal", "bronze"));
        Online.Ok<SetAttributesForPlayersRequest, SetAttributesForPlayersResponse>(new SetAttributesForPlayersRequest(new List<PlayerAndAttributes> { paa }));
        GetAttributesForPlayersResponse forPlayers = Online.Ok<GetAttributesForPlayersRequest, GetAttributesForPlayersResponse>(new GetAttributesForPlayersRequest(new List<string> { me }, new List<string> { "medal" }));
        Assert.Equal("bronze", forPlayers.playerAndAttributesList[0].attributes[0].value);

        LockAndGetAttributesResponse locked = Online.Ok<LockAndGetAttributesRequest, LockAndGetAttributesResponse>(new LockAndGetAttributesRequest(new List<string> { me }, new List<string> { "rank" }));
        Assert.Equal(7, locked.playerAndAttributes[0].attributes[0].value);
        GetPlayersWhoLockedMeResponse lockers = Online.Ok<GetPlayersWhoLockedMeRequest, GetPlayersWhoLockedMeResponse>(new GetPlayersWhoLockedMeRequest(10, 0, new List<string> { "rank" }));
        Assert.Equal(me, lockers.lockDetails[0].lockedBy.playerId);
        paa = new PlayerAndAttributes(new PlayerInfo(me));
        paa.attributes.Add(new PlayerAttribute("rank", 8));
        Online.Ok<SetAttributesAndUnlockRequest, SetAttributesAndUnlockResponse>(new SetAttributesAndUnlockRequest(new List<PlayerAndAttributes> { paa }));
        Assert.Empty(Online.Ok<GetPlayersWhoLockedMeRequest, GetPlayersWhoLockedMeResponse>(new GetPlayersWhoLockedMeRequest(10, 0, null)).lockDetails);
        Assert.Equal(8, Online.Ok<GetAttributesRequest, GetAttributesResponse>(new GetAttributesRequest(me, new List<string> { "rank" })).attributes[0].value);

        Online.Ok<DeleteAllAttributesRequest, DeleteAllAttributesResponse>(new DeleteAllAttributesRequest(me));
        Assert.Empty(Online.Ok<GetAllAttributesRequest, GetAllAttributesResponse>(new GetAllAttributesRequest(me)).attributes);
    }

    [Fact]
    public void PlayerProfile()
    {
        string me = LoggedIn();
        string nick = "Ace" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Assert.Equal(nick, Online.Ok<CheckNickNameRequest, CheckNickNameResponse>(new CheckNickNameRequest(nick, "normandy")).nickName);
        Online.Ok<ChangeNickNameRequest, ChangeNickNameResponse>(new ChangeNickNameRequest(null, nick));
        GluonMessage<CheckNickNameRequest, CheckNickNameResponse> taken = Online.Call<CheckNickNameRequest, CheckNickNameResponse>(new CheckNickNameRequest(nick, "normandy"));
        Assert.Equal(ErrorType.ACCOUNT_NAME_TAKEN, taken.response.errorType);

        SearchForPlayersResponse found = Online.Ok<SearchForPlayersRequest, SearchForPlayersResponse>(new SearchForPlayersRequest(PlayerCredentialType.NICKNAME, new List<string> { nick }, 5));
        Assert.Equal(me, found.players[0].playerId);
        Assert.Equal(nick, found.players[0].nickName);
        Assert.Equal(me, Online.Ok<GetPlayersOnlineRequest, GetPlayersOnlineResponse>(new GetPlayersOnlineRequest(new List<string> { me, "P-none" })).players[0].playerId);
        Online.Ok<RegisterPushNotificationTokenRequest, RegisterPushNotificationTokenResponse>(new RegisterPushNotificationTokenRequest("udid", "token", new List<string> { "en" }));
        Online.Ok<SendIOSPlayerPushNotificationRequest, SendIOSPlayerPushNotificationResponse>(new SendIOSPlayerPushNotificationRequest(me, new IOSNotification("Hi", null, null, new[] { "a" }, null)));
    }

    [Fact]
    public void WalletAndReceiptValidation()
    {
        LoggedIn();
        Online.Ok<SetCurrenciesRequest, SetCurrenciesResponse>(new SetCurrenciesRequest(new List<Currency> { new Currency(1, 100), new Currency(2, 5) }));
        Assert.Equal(140, Online.Ok<ApplyCurrencyDeltaRequest, ApplyCurrencyDeltaResponse>(new ApplyCurrencyDeltaRequest(1, 40)).currency.value);
        List<Currency> wallet = Online.Ok<GetCurrenciesRequest, GetCurrenciesResponse>(new GetCurrenciesRequest()).currencies;
        Assert.Equal(140, wallet.Find(c => c.type == 1).value);
        Assert.Equal(5, wallet.Find(c => c.type == 2).value);
        Assert.False(Online.Call<ApplyCurrencyDeltaRequest, ApplyCurrencyDeltaResponse>(new ApplyCurrencyDeltaRequest(2, -6)).succeeded);

        CreateWalletReceiptResponse receipt = Online.Ok<CreateWalletReceiptRequest, CreateWalletReceiptResponse>(new CreateWalletReceiptRequest(1, "google", "data", ReceiptState.PENDING));
        Assert.False(string.IsNullOrEmpty(receipt.receiptId));
        Assert.Equal(ReceiptState.PENDING, receipt.initialState);

        string purchase = "gold_pack:" + Guid.NewGuid().ToString("N");
        ValidateInAppPurchaseResponse valid = Online.Ok<ValidateInAppPurchaseRequest, ValidateInAppPurchaseResponse>(new ValidateInAppPurchaseRequest(purchase));
        Assert.True(valid.valid);
        Assert.Equal("gold_pack", valid.productId);
        Assert.True(Online.Ok<ConsumeInAppPurchaseRequest, ConsumeInAppPurchaseResponse>(new ConsumeInAppPurchaseRequest(purchase)).consumed);
        Assert.Equal(ErrorType.IAP_ALREADY_CONSUMED, Online.Call<ConsumeInAppPurchaseRequest, ConsumeInAppPurchaseResponse>(new ConsumeInAppPurchaseRequest(purchase)).response.errorType);
        Assert.False(Online.Call<ValidateInAppPurchaseRequest, ValidateInAppPurchaseResponse>(new ValidateInAppPurchaseRequest(purchase)).response.valid);
    }

    [Fact]
    public void MailWithItsNotification()
    {
        string me = LoggedIn();
        List<MailMessageNotification> notified = new List<MailMessageNotification>();
        Action<MailMessageNotification> onMail = n => notified.Add(n);
        Gluon.Instance.AddMailMessageCallback(onMail);
        try
        {
            string id = Online.Ok<SendMailRequest, SendMailResponse>(new SendMailRequest(me, me, "Orders", "Hold the bridge", new List<string> { "hq" })).id;
            Online.Pump(() => notified.Count == 1);
            Assert.Equal("Orders", notified[0].message.subject);

            GetInboxStatusResponse status = Online.Ok<GetInboxStatusRequest, GetInboxStatusResponse>(new GetInboxStatusRequest());
            Assert.Equal(1, status.unreadMailCount);
            GetMailResponse inbox = Online.Ok<GetMailRequest, GetMailResponse>(new GetMailRequest(0, 10, true, new List<string> { "hq" }));
            Assert.Equal("Hold the bridge", inbox.messages[0].body);
            Assert.Equal(me, inbox.messages[0].fromPlayerInfo.playerId);
            Online.Ok<MarkMailAsReadRequest, MarkMailAsReadResponse>(new MarkMailAsReadRequest(id));
            Assert.Equal(0, Online.Ok<GetInboxStatusRequest, GetInboxStatusResponse>(new GetInboxStatusRequest()).unreadMailCount);
            Assert.Single(Online.Ok<GetSentMailMessagesRequest, GetSentMailMessagesResponse>(new GetSentMailMessagesRequest(0, 10)).messages);
            Online.Ok<DeleteMailRequest, DeleteMailResponse>(new DeleteMailRequest(id));
            Assert.Equal(0, Online.Ok<GetInboxStatusRequest, GetInboxStatusResponse>(new GetInboxStatusRequest()).totalMailCount);
            Assert.Equal(ErrorType.UNKNOWN_MAIL_RECEIPENT, Online.Call<SendMailRequest, SendMailResponse>(new SendMailRequest(me, "P-none", "s", "b")).response.errorType);
        }
        finally
        {
            Gluon.Instance.RemoveMailMessageCallback(onMail);
        }
    }

    [Fact]
    public void ChatRoomsAndPrivateMessages()
    {
        string me = LoggedIn();
        List<ReceiveRoomMessageNotification> roomMessages = new List<ReceiveRoomMessageNotification>();
        List<ReceivePrivateMessageNotification> privateMessages = new List<ReceivePrivateMessageNotification>();
        Action<ReceiveRoomMessageNotification> onRoom = n => roomMessages.Add(n);
        Action<ReceivePrivateMessageNotification> onPrivate = n => privateMessages.Add(n);
        Gluon.Instance.AddNotificationCallback(onRoom);
        Gluon.Instance.AddNotificationCallback(onPrivate);
        try
        {
            Assert.Equal(ErrorType.PLAYER_NOT_JOINED_ROOM, Online.Call<SendRoomMessageRequest, SendRoomMessageResponse>(new SendRoomMessageRequest("omaha", "hi")).response.errorType);
            Assert.Equal("omaha", Online.Ok<JoinRoomRequest, JoinRoomResponse>(new JoinRoomRequest("omaha")).roomName);
            Assert.Contains("omaha", Online.Ok<GetJoinedRoomsRequest, GetJoinedRoomsResponse>(new GetJoinedRoomsRequest()).rooms);
            Assert.Equal(me, Online.Ok<GetPlayersInRoomRequest, GetPlayersInRoomResponse>(new GetPlayersInRoomRequest("omaha")).players[0].playerId);
            Online.Ok<SendRoomMessageRequest, SendRoomMessageResponse>(new SendRoomMessageRequest("omaha", "Go go go"));
            Online.Pump(() => roomMessages.Count == 1);
            Assert.Equal("Go go go", roomMessages[0].message);
            Assert.Equal("omaha", roomMessages[0].room);

            Online.Ok<SendPrivateMessageRequest, SendPrivateMessageResponse>(new SendPrivateMessageRequest(me, "psst"));
            Online.Pump(() => privateMessages.Count == 1);
            Assert.Equal(me, privateMessages[0].fromPlayerInfo.playerId);
            Assert.Equal(ErrorType.UNKNOWN_CHAT_RECEIPENT, Online.Call<SendPrivateMessageRequest, SendPrivateMessageResponse>(new SendPrivateMessageRequest("P-none", "x")).response.errorType);

            Online.Ok<LeaveRoomRequest, LeaveRoomResponse>(new LeaveRoomRequest("omaha"));
            Assert.DoesNotContain("omaha", Online.Ok<GetJoinedRoomsRequest, GetJoinedRoomsResponse>(new GetJoinedRoomsRequest()).rooms);
        }
        finally
        {
            Gluon.Instance.RemoveNotificationCallback(onRoom);
            Gluon.Instance.RemoveNotificationCallback(onPrivate);
        }
    }

    [Fact]
    public void Leaderboards()
    {
        LoggedIn();
        string board = "kills-" + Guid.NewGuid().ToString("N");
        Online.Ok<SetLeaderboardEntryRequest, SetLeaderboardEntryResponse>(new SetLeaderboardEntryRequest(new LeaderboardEntry(board, "a", 10)));
        Assert.Contains(board, Online.Ok<SetLeaderboardEntriesRequest, SetLeaderboardEntriesResponse>(new SetLeaderboardEntriesRequest(new List<LeaderboardEntry> { new LeaderboardEntry(board, "b", 30), new LeaderboardEntry(board, "c", 20) })).leaderboardNames);
        Online.Ok<ApplyDeltaToLeaderboardEntryRequest, ApplyDeltaToLeaderboardEntryResponse>(new ApplyDeltaToLeaderboardEntryRequest(board, "a", 25));

        GetLeaderboardEntriesByRankRangeResponse top = Online.Ok<GetLeaderboardEntriesByRankRangeRequest, GetLeaderboardEntriesByRankRangeResponse>(new GetLeaderboardEntriesByRankRangeRequest(board, 1, 2, EntityType.PLAYER));
        Assert.Equal(3, top.totalEntries);
        Assert.Equal("a", top.entries[0].ownerId);
        Assert.Equal(35, top.entries[0].value);
        Assert.Equal("b", top.entries[1].ownerId);
        GetLeaderboardEntriesResponse mine = Online.Ok<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>(new GetLeaderboardEntriesRequest(board, new List<string> { "c" }, EntityType.PLAYER));
        Assert.Equal(3, mine.entries[0].entryValueRank);

        string total = board + "-total";
        Online.Ok<SetLeaderboardEntryAsAccumulationRequest, SetLeaderboardEntryAsAccumulationResponse>(new SetLeaderboardEntryAsAccumulationRequest(board, new List<string> { "a", "b", "c" }, total, "all"));
        Assert.Equal(85, Online.Ok<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>(new GetLeaderboardEntriesRequest(total, new List<string> { "all" }, EntityType.PLAYER)).entries[0].value);
        Online.Ok<RemoveLeaderboardEntryRequest, RemoveLeaderboardEntryResponse>(new RemoveLeaderboardEntryRequest(board, "a"));
        Assert.Equal(ErrorType.LEADERBOARD_NO_DATA, Online.Call<RemoveLeaderboardEntryRequest, RemoveLeaderboardEntryResponse>(new RemoveLeaderboardEntryRequest(board, "a")).response.errorType);
    }

    [Fact]
    public void MatchmakingScores()
    {
        string me = LoggedIn();
        string queue = "duel-" + Guid.NewGuid().ToString("N");
        Online.Ok<SetMatchmakingScoresRequest, SetMatchmakingScoresResponse>(new SetMatchmakingScoresRequest(new List<MatchmakingScore> { new MatchmakingScore(queue, me, 1000), new MatchmakingScore(queue, "x", 1100), new MatchmakingScore(queue, "y", 2000) }));
        Assert.Equal(queue, Online.Ok<ApplyDeltaToMatchmakingScoresRequest, ApplyDeltaToMatchmakingScoresResponse>(new ApplyDeltaToMatchmakingScoresRequest(new List<MatchmakingScoreDelta> { new MatchmakingScoreDelta(queue, "x", -50) })).matchmakingIds[0]);
        GetMatchesByScoreRangeResponse matches = Online.Ok<GetMatchesByScoreRangeRequest, GetMatchesByScoreRangeResponse>(new GetMatchesByScoreRangeRequest(queue, PresenceType.ANY, me, 900, 1200, 5));
        Assert.Single(matches.entries);
        Assert.Equal("x", matches.entries[0].playerId);
        Assert.Equal(1050, matches.entries[0].score);
        Assert.Empty(Online.Ok<GetMatchesByScoreRangeRequest, GetMatchesByScoreRangeResponse>(new GetMatchesByScoreRangeRequest(queue, PresenceType.ONLINE, me, 900, 1200, 5)).entries);
    }

    [Fact]
    public void DocumentStorage()
    {
        string me = LoggedIn();
        string id = Online.Ok<SetDocumentRequest, SetDocumentResponse>(new SetDocumentRequest(DocumentOwnerType.PLAYER, me, new List<string> { "save" }, new byte[] { 1, 2, 3 }, ExistingDocumentMode.OVERWRITE)).documentId;
        Assert.Equal(ErrorType.FILE_EXISTS, Online.Call<SetDocumentRequest, SetDocumentResponse>(new SetDocumentRequest(DocumentOwnerType.PLAYER, me, new List<string> { "save" }, new byte[] { 9 }, ExistingDocumentMode.ABORT)).response.errorType);
        Assert.Equal(new byte[] { 1, 2, 3 }, Online.Ok<GetDocumentByIdRequest, GetDocumentByIdResponse>(new GetDocumentByIdRequest(id)).document.data);
        Online.Ok<SetDocumentByIdRequest, SetDocumentByIdResponse>(new SetDocumentByIdRequest(id, null, new byte[] { 4 }));
        List<Document> docs = Online.Ok<GetDocumentsRequest, GetDocumentsResponse>(new GetDocumentsRequest(DocumentOwnerType.PLAYER, me, new List<string> { "save" })).documents;
        Assert.Single(docs);
        Assert.Equal(new byte[] { 4 }, docs[0].data);
        Online.Ok<DeleteDocumentByIdRequest, DeleteDocumentByIdResponse>(new DeleteDocumentByIdRequest(id));
        Assert.Equal(ErrorType.FILE_NOT_FOUND, Online.Call<GetDocumentByIdRequest, GetDocumentByIdResponse>(new GetDocumentByIdRequest(id)).response.errorType);
        Online.Ok<SetDocumentRequest, SetDocumentResponse>(new SetDocumentRequest(DocumentOwnerType.PLAYER, me, new List<string> { "tmp" }, new byte[] { 5 }, ExistingDocumentMode.REPLACE));
        Online.Ok<DeleteDocumentsRequest, DeleteDocumentsResponse>(new DeleteDocumentsRequest(new List<string> { "tmp" }));
        Assert.Empty(Online.Ok<GetDocumentsRequest, GetDocumentsResponse>(new GetDocumentsRequest(DocumentOwnerType.PLAYER, me, null)).documents);
    }

    [Fact]
    public void EscrowQueuedItems()
    {
        string me = LoggedIn();
        EscrowAccount account = new EscrowAccount(EscrowAccount.EscrowOwnerType.PLAYER, me);
        EscrowItem medal = new EscrowItem("medal-1", 1, "medal", 1, DateTime.Now.AddDays(1), new List<EscrowAttribute> { new EscrowAttribute("grade", "gold") });
        Assert.Equal("medal-1", Online.Ok<AddQueuedItemsRequest, AddQueuedItemsResponse>(new AddQueuedItemsRequest(account, new List<EscrowItem> { medal })).itemIds[0]);
        Assert.Equal("gold", Online.Ok<GetQueuedItemsRequest, GetQueuedItemsResponse>(new GetQueuedItemsRequest(account)).items[0].attributes[0].value);

        ClaimQueuedItemsBeginResponse claim = Online.Ok<ClaimQueuedItemsBeginRequest, ClaimQueuedItemsBeginResponse>(new ClaimQueuedItemsBeginRequest(account, null));
        Assert.Equal("medal-1", claim.items[0].id);
        Assert.Empty(Online.Ok<GetQueuedItemsRequest, GetQueuedItemsResponse>(new GetQueuedItemsRequest(account)).items);
        Online.Ok<ClaimQueuedItemsRollbackRequest, ClaimQueuedItemsRollbackResponse>(new ClaimQueuedItemsRollbackRequest(claim.claimId));
        Assert.Single(Online.Ok<GetQueuedItemsRequest, GetQueuedItemsResponse>(new GetQueuedItemsRequest(account)).items);
        claim = Online.Ok<ClaimQueuedItemsBeginRequest, ClaimQueuedItemsBeginResponse>(new ClaimQueuedItemsBeginRequest(account, new List<string> { "medal-1" }));
        Assert.Equal(claim.claimId, Online.Ok<ClaimQueuedItemsCommitRequest, ClaimQueuedItemsCommitResponse>(new ClaimQueuedItemsCommitRequest(claim.claimId)).claimId);
        Assert.Equal(ErrorType.ITEMS_NOT_AVAILABLE, Online.Call<ClaimQueuedItemsBeginRequest, ClaimQueuedItemsBeginResponse>(new ClaimQueuedItemsBeginRequest(account, null)).response.errorType);
    }

    public class SquadOrder : AbstractCGSPayload
    {
        public CGSHeader header { get; set; }
        public string order { get; set; }
    }

    [Fact]
    public void CustomGameServerMessage()
    {
        LoggedIn();
        Gluon.Instance.typeAssemblies["SquadOrder"] = typeof(SquadOrder).AssemblyQualifiedName;
        List<CustomGameServerNotification> notified = new List<CustomGameServerNotification>();
        Action<CustomGameServerNotification> onNotification = n => notified.Add(n);
        Gluon.Instance.AddNotificationCallback(onNotification);
        try
        {
            SquadOrder order = new SquadOrder { header = new CGSHeader(), order = "advance" };
            CustomGameServerMessageResponse response = Online.Ok<CustomGameServerMessageRequest, CustomGameServerMessageResponse>(new CustomGameServerMessageRequest(order, "cgs-1"));
            SquadOrder echoed = Assert.IsType<SquadOrder>(response.payload);
            Assert.Equal("advance", echoed.order);
            Assert.Equal(Me, echoed.header.playerId);
            Online.Pump(() => notified.Count == 1);
            Assert.IsType<SquadOrder>(notified[0].payload);
            Assert.Equal(ErrorType.CGS_ERROR, Online.Call<CustomGameServerMessageRequest, CustomGameServerMessageResponse>(new CustomGameServerMessageRequest(order, null)).response.errorType);
        }
        finally
        {
            Gluon.Instance.RemoveNotificationCallback(onNotification);
        }
    }

    [Fact]
    public void CatalogAndCalendar()
    {
        LoggedIn();
        Online.Server.Catalogs["shop"] = new List<CatalogProduct>
        {
            new CatalogProduct("rifle", 200, "gold", 150, "gold", null, 2),
            new CatalogProduct("helmet", 50, "gold", 50, "gold", null, 1),
        };
        Online.Server.CalendarEvents.Add(new CalendarEvent("events", "d-day", 1000, 2000, 0, new List<string> { "war" }, CalendarEventState.ACTIVE, new byte[] { 6 }));

        GetCatalogMessage catalog = new GetCatalogMessage("shop", new List<string>(), new List<CatalogSort> { CatalogSort.PRICE_ASC }, 0, 10);
        bool answered = false;
        catalog.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.True(catalog.succeeded);
        Assert.Equal(new[] { "helmet", "rifle" }, catalog.response.products.ConvertAll(p => p.name).ToArray());

        GetCalendarEventMessage one = new GetCalendarEventMessage("events", "d-day", 0);
        answered = false;
        one.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal(CalendarEventState.ACTIVE, one.response.calendarEvent.state);
        Assert.Equal(new byte[] { 6 }, one.response.calendarEvent.data);

        GetCalendarEventsMessage many = new GetCalendarEventsMessage(new List<string> { "events" }, 0, 1500, 0, new List<string> { "war" }, new List<CalendarEventState> { CalendarEventState.ACTIVE });
        answered = false;
        many.Send(m => answered = true);
        Online.Pump(() => answered);
        Assert.Equal("d-day", many.response.events[0].eventName);
    }
}
