/*
 * Maps message codes to the message classes they identify, and back again, using two static
 * Hashtables filled once by the static constructor. Each code is an EdgeMessageType whose identity
 * is its packed integer. EdgeMessageType equality and hashing both use that integer, so a code
 * built later from the same string, or from the same int, finds the same entry. The public lookups
 * only read the tables. AddType is private and called only from the static constructor, so no
 * shown code changes the tables after initialization. A repeated code makes AddType throw inside
 * the static constructor, and the runtime then raises a TypeInitializationException on first use
 * of the class.
 */
using System.Collections;
namespace zenmetor.Gluon
{
	/// <summary>
	/// Here's where we keep track of all the different request/response pairs we have 
	/// available. Each pair of messages shares a common code, usually consisting of the 
	/// name of the service action that is to be performed.
	/// </summary>
	public class EdgeMessageTypes
	{
		
		/// <summary>
		/// Keyed by EdgeMessageType and valued by System.Type; lookups rely on
		/// EdgeMessageType.Equals and GetHashCode comparing the packed int rather than object
		/// identity, so a new EdgeMessageType("aprq") finds the entry stored under a different
		/// instance.
		/// </summary>
		private static Hashtable codeToType;
		
		/// <summary>
		/// Reverse of codeToType, keyed by System.Type and valued by the EdgeMessageType instance
		/// that AddType stored, so GetCodeByType hands back that same registered instance.
		/// </summary>
		private static Hashtable typeToCode;
		
		/// <summary>
		/// Holds no state; every table and lookup is static, and the static constructor runs before
		/// any instance exists.
		/// </summary>
		public EdgeMessageTypes()
		{
		}
		/// <summary>
		/// Runs once, before the first static member access or instance creation; each call below
		/// packs its string into an int (for "aprq" the bytes 0x61, 0x70, 0x72, 0x71 become
		/// 0x61707271) and stores the pairing in both tables, so an exception anywhere here leaves
		/// the class unusable.
		/// </summary>
		static EdgeMessageTypes()
		{
			// Both tables must exist before the first AddType call, because AddType reads
			// codeToType and writes to both.
			codeToType = new Hashtable();
			typeToCode = new Hashtable();
			
			// Most request and response types get separate codes that differ only in the last
			// letter; the tables hold no rule linking the two, so each side needs its own line.
			AddType(new EdgeMessageType("aprq"), typeof(AuthenticatePlayerRequest));
			AddType(new EdgeMessageType("aprp"), typeof(AuthenticatePlayerResponse));
			AddType(new EdgeMessageType("cprq"), typeof(CreatePlayerRequest));
			AddType(new EdgeMessageType("cprp"), typeof(CreatePlayerResponse));
			AddType(new EdgeMessageType("afpq"), typeof(AuthenticateFacebookPlayerRequest));
			AddType(new EdgeMessageType("afpp"), typeof(AuthenticateFacebookPlayerResponse));
			AddType(new EdgeMessageType("rfpq"), typeof(RegisterFacebookPlayerRequest));
			AddType(new EdgeMessageType("rfpp"), typeof(RegisterFacebookPlayerResponse));
			AddType(new EdgeMessageType("aepq"), typeof(AuthenticateEmailPlayerRequest));
			AddType(new EdgeMessageType("aepp"), typeof(AuthenticateEmailPlayerResponse));
			AddType(new EdgeMessageType("aspq"), typeof(AuthenticateSessionRequest));
			AddType(new EdgeMessageType("aspp"), typeof(AuthenticateSessionResponse));
			AddType(new EdgeMessageType("repq"), typeof(RegisterEmailPlayerRequest));
			AddType(new EdgeMessageType("repp"), typeof(RegisterEmailPlayerResponse));
			AddType(new EdgeMessageType("fprq"), typeof(ForgotEmailPasswordRequest));
			AddType(new EdgeMessageType("fprp"), typeof(ForgotEmailPasswordResponse));
			AddType(new EdgeMessageType("uprq"), typeof(UpdateEmailPasswordRequest));
			AddType(new EdgeMessageType("uprp"), typeof(UpdateEmailPasswordResponse));
			// Codes shorter than four characters pack into fewer bytes with zeros at the top:
			// "ssa" becomes 0x00737361, which cannot equal any four-letter code because an ASCII
			// letter is never zero.
			AddType(new EdgeMessageType("ssa"), typeof(ServiceAttached));
			AddType(new EdgeMessageType("snot"), typeof(SessionNotification));
			AddType(new EdgeMessageType("usau"), typeof(PlayerAuthorized));
			AddType(new EdgeMessageType("deth"), typeof(DisconnectionNotification));
			AddType(new EdgeMessageType("timr"), typeof(GetCurrentUTCTimeRequest));
			AddType(new EdgeMessageType("timp"), typeof(GetCurrentUTCTimeResponse));
			AddType(new EdgeMessageType("sasq"), typeof(SetAttributesRequest));
			AddType(new EdgeMessageType("sasp"), typeof(SetAttributesResponse));
			AddType(new EdgeMessageType("safq"), typeof(SetAttributesForPlayersRequest));
			AddType(new EdgeMessageType("safp"), typeof(SetAttributesForPlayersResponse));
			AddType(new EdgeMessageType("gsrq"), typeof(GetAttributesRequest));
			AddType(new EdgeMessageType("gsrp"), typeof(GetAttributesResponse));
			AddType(new EdgeMessageType("daar"), typeof(DeleteAllAttributesRequest));
			AddType(new EdgeMessageType("daap"), typeof(DeleteAllAttributesResponse));
			AddType(new EdgeMessageType("datr"), typeof(DeleteAttributesRequest));
			AddType(new EdgeMessageType("datp"), typeof(DeleteAttributesResponse));
			AddType(new EdgeMessageType("gaar"), typeof(GetAllAttributesRequest));
			AddType(new EdgeMessageType("gaap"), typeof(GetAllAttributesResponse));
			AddType(new EdgeMessageType("gasq"), typeof(GetAttributesForPlayersRequest));
			AddType(new EdgeMessageType("gasp"), typeof(GetAttributesForPlayersResponse));
			AddType(new EdgeMessageType("curq"), typeof(CheckNickNameRequest));
			AddType(new EdgeMessageType("curp"), typeof(CheckNickNameResponse));
			AddType(new EdgeMessageType("scsq"), typeof(SetCurrenciesRequest));
			// This response code ends in r while its request ends in q; any string of one to four
			// ASCII characters not already used works as a code.
			AddType(new EdgeMessageType("scsr"), typeof(SetCurrenciesResponse));
			AddType(new EdgeMessageType("gxrq"), typeof(GetCurrenciesRequest));
			AddType(new EdgeMessageType("gxrp"), typeof(GetCurrenciesResponse));
			AddType(new EdgeMessageType("acrq"), typeof(ApplyCurrencyDeltaRequest));
			AddType(new EdgeMessageType("acrp"), typeof(ApplyCurrencyDeltaResponse));
			AddType(new EdgeMessageType("cwrq"), typeof(CreateWalletReceiptRequest));
			AddType(new EdgeMessageType("cwrp"), typeof(CreateWalletReceiptResponse));
			AddType(new EdgeMessageType("viaq"), typeof(ValidateInAppPurchaseRequest));
			AddType(new EdgeMessageType("viar"), typeof(ValidateInAppPurchaseResponse));
			AddType(new EdgeMessageType("ciaq"), typeof(ConsumeInAppPurchaseRequest));
			AddType(new EdgeMessageType("ciar"), typeof(ConsumeInAppPurchaseResponse));
			AddType(new EdgeMessageType("cpnq"), typeof(ChangeNickNameRequest));
			AddType(new EdgeMessageType("cpnr"), typeof(ChangeNickNameResponse));
			AddType(new EdgeMessageType("psrq"), typeof(SearchForPlayersRequest));
			AddType(new EdgeMessageType("psrp"), typeof(SearchForPlayersResponse));
			AddType(new EdgeMessageType("gpoq"), typeof(GetPlayersOnlineRequest));
			AddType(new EdgeMessageType("gpop"), typeof(GetPlayersOnlineResponse));
			AddType(new EdgeMessageType("ruaq"), typeof(RegisterPushNotificationTokenRequest));
			AddType(new EdgeMessageType("ruap"), typeof(RegisterPushNotificationTokenResponse));
			AddType(new EdgeMessageType("uapq"), typeof(SendIOSPlayerPushNotificationRequest));
			AddType(new EdgeMessageType("uapp"), typeof(SendIOSPlayerPushNotificationResponse));
			AddType(new EdgeMessageType("smmg"), typeof(SendMailRequest));
			// A response code need not share a prefix with its request: "smmg" and "ms" are
			// unrelated strings, and "ms" packs to 0x6D73.
			AddType(new EdgeMessageType("ms"), typeof(SendMailResponse));
			AddType(new EdgeMessageType("gmmg"), typeof(GetMailRequest));
			AddType(new EdgeMessageType("mmpg"), typeof(GetMailResponse));
			AddType(new EdgeMessageType("dmmg"), typeof(DeleteMailRequest));
			AddType(new EdgeMessageType("md"), typeof(DeleteMailResponse));
			AddType(new EdgeMessageType("mmmr"), typeof(MarkMailAsReadRequest));
			AddType(new EdgeMessageType("mmar"), typeof(MarkMailAsReadResponse));
			// Notification types like this one are registered without a paired request or
			// response.
			AddType(new EdgeMessageType("nmn"), typeof(MailMessageNotification));
			AddType(new EdgeMessageType("gisq"), typeof(GetInboxStatusRequest));
			AddType(new EdgeMessageType("gisp"), typeof(GetInboxStatusResponse));
			AddType(new EdgeMessageType("gsmq"), typeof(GetSentMailMessagesRequest));
			AddType(new EdgeMessageType("gsmp"), typeof(GetSentMailMessagesResponse));
			// "jrm" and "jrmx" are distinct keys: "jrm" packs to 0x006A726D and "jrmx" to
			// 0x6A726D78, because the shorter string leaves the top byte empty.
			AddType(new EdgeMessageType("jrm"), typeof(JoinRoomRequest));
			AddType(new EdgeMessageType("jrmx"), typeof(JoinRoomResponse));
			AddType(new EdgeMessageType("lrm"), typeof(LeaveRoomRequest));
			AddType(new EdgeMessageType("lrmx"), typeof(LeaveRoomResponse));
			AddType(new EdgeMessageType("rpmg"), typeof(ReceivePrivateMessageNotification));
			AddType(new EdgeMessageType("rrmg"), typeof(ReceiveRoomMessageNotification));
			// Here the request codes end in g and the responses in q, the reverse of the
			// q-for-request pattern used elsewhere; the lookups only require each string to be
			// unique.
			AddType(new EdgeMessageType("spmg"), typeof(SendPrivateMessageRequest));
			AddType(new EdgeMessageType("srmg"), typeof(SendRoomMessageRequest));
			AddType(new EdgeMessageType("spmq"), typeof(SendPrivateMessageResponse));
			AddType(new EdgeMessageType("srmq"), typeof(SendRoomMessageResponse));
			AddType(new EdgeMessageType("um"), typeof(PlayerMutedNotification));
			AddType(new EdgeMessageType("gjrq"), typeof(GetJoinedRoomsRequest));
			AddType(new EdgeMessageType("gjrp"), typeof(GetJoinedRoomsResponse));
			AddType(new EdgeMessageType("gurq"), typeof(GetPlayersInRoomRequest));
			AddType(new EdgeMessageType("gurp"), typeof(GetPlayersInRoomResponse));
			AddType(new EdgeMessageType("adlq"), typeof(ApplyDeltaToLeaderboardEntryRequest));
			AddType(new EdgeMessageType("adlp"), typeof(ApplyDeltaToLeaderboardEntryResponse));
			AddType(new EdgeMessageType("glrq"), typeof(GetLeaderboardEntriesByRankRangeRequest));
			AddType(new EdgeMessageType("glrp"), typeof(GetLeaderboardEntriesByRankRangeResponse));
			AddType(new EdgeMessageType("glxq"), typeof(GetLeaderboardEntriesRequest));
			AddType(new EdgeMessageType("glxp"), typeof(GetLeaderboardEntriesResponse));
			AddType(new EdgeMessageType("sleq"), typeof(SetLeaderboardEntryRequest));
			AddType(new EdgeMessageType("slep"), typeof(SetLeaderboardEntryResponse));
			AddType(new EdgeMessageType("slxq"), typeof(SetLeaderboardEntryAsAccumulationRequest));
			AddType(new EdgeMessageType("slxp"), typeof(SetLeaderboardEntryAsAccumulationResponse));
			AddType(new EdgeMessageType("rleq"), typeof(RemoveLeaderboardEntryRequest));
			AddType(new EdgeMessageType("rlep"), typeof(RemoveLeaderboardEntryResponse));
			AddType(new EdgeMessageType("slsq"), typeof(SetLeaderboardEntriesRequest));
			AddType(new EdgeMessageType("slsp"), typeof(SetLeaderboardEntriesResponse));
			AddType(new EdgeMessageType("wlrq"), typeof(GetPlayersWhoLockedMeRequest));
			AddType(new EdgeMessageType("wlrp"), typeof(GetPlayersWhoLockedMeResponse));
			AddType(new EdgeMessageType("larq"), typeof(LockAndGetAttributesRequest));
			AddType(new EdgeMessageType("larp"), typeof(LockAndGetAttributesResponse));
			AddType(new EdgeMessageType("surq"), typeof(SetAttributesAndUnlockRequest));
			AddType(new EdgeMessageType("surp"), typeof(SetAttributesAndUnlockResponse));
			AddType(new EdgeMessageType("smsq"), typeof(SetMatchmakingScoresRequest));
			AddType(new EdgeMessageType("smsp"), typeof(SetMatchmakingScoresResponse));
			AddType(new EdgeMessageType("adsq"), typeof(ApplyDeltaToMatchmakingScoresRequest));
			AddType(new EdgeMessageType("adsp"), typeof(ApplyDeltaToMatchmakingScoresResponse));
			AddType(new EdgeMessageType("grmq"), typeof(GetMatchesByScoreRangeRequest));
			AddType(new EdgeMessageType("grmp"), typeof(GetMatchesByScoreRangeResponse));
			AddType(new EdgeMessageType("gmmn"), typeof(GroupMembershipModifiedNotification));
			AddType(new EdgeMessageType("gsmn"), typeof(GroupStateModifiedNotification));
			AddType(new EdgeMessageType("cgrq"), typeof(CreateGroupRequest));
			AddType(new EdgeMessageType("cgrp"), typeof(CreateGroupResponse));
			AddType(new EdgeMessageType("dgrq"), typeof(DeleteGroupRequest));
			AddType(new EdgeMessageType("dgrp"), typeof(DeleteGroupResponse));
			AddType(new EdgeMessageType("lgpq"), typeof(LeaveGroupRequest));
			AddType(new EdgeMessageType("lgpp"), typeof(LeaveGroupResponse));
			AddType(new EdgeMessageType("ajiq"), typeof(AcceptJoinGroupInviteRequest));
			AddType(new EdgeMessageType("ajip"), typeof(AcceptJoinGroupInviteResponse));
			AddType(new EdgeMessageType("djiq"), typeof(DeleteJoinGroupInviteRequest));
			AddType(new EdgeMessageType("djip"), typeof(DeleteJoinGroupInviteResponse));
			AddType(new EdgeMessageType("sjiq"), typeof(SendJoinGroupInviteRequest));
			AddType(new EdgeMessageType("sjip"), typeof(SendJoinGroupInviteResponse));
			AddType(new EdgeMessageType("ggmq"), typeof(GetMyGroupMembersRequest));
			AddType(new EdgeMessageType("ggmp"), typeof(GetMyGroupMembersResponse));
			AddType(new EdgeMessageType("gmgq"), typeof(GetMyGroupsRequest));
			AddType(new EdgeMessageType("gmgp"), typeof(GetMyGroupsResponse));
			AddType(new EdgeMessageType("griq"), typeof(GetMyReceivedGroupInvitesRequest));
			AddType(new EdgeMessageType("grip"), typeof(GetMyReceivedGroupInvitesResponse));
			AddType(new EdgeMessageType("gsiq"), typeof(GetMySentGroupInvitesRequest));
			AddType(new EdgeMessageType("gsip"), typeof(GetMySentGroupInvitesResponse));
			AddType(new EdgeMessageType("ajrq"), typeof(ApproveJoinGroupRequestRequest));
			AddType(new EdgeMessageType("ajrp"), typeof(ApproveJoinGroupRequestResponse));
			AddType(new EdgeMessageType("djrq"), typeof(DeleteJoinGroupRequestRequest));
			AddType(new EdgeMessageType("djrp"), typeof(DeleteJoinGroupRequestResponse));
			AddType(new EdgeMessageType("sjrq"), typeof(SendJoinGroupRequestRequest));
			AddType(new EdgeMessageType("sjrp"), typeof(SendJoinGroupRequestResponse));
			AddType(new EdgeMessageType("rjrq"), typeof(GetReceivedJoinGroupRequestsRequest));
			AddType(new EdgeMessageType("rjrp"), typeof(GetReceivedJoinGroupRequestsResponse));
			AddType(new EdgeMessageType("xjrq"), typeof(GetSentJoinGroupRequestsRequest));
			AddType(new EdgeMessageType("xjrp"), typeof(GetSentJoinGroupRequestsResponse));
			AddType(new EdgeMessageType("sgsq"), typeof(SetGroupStatusRequest));
			AddType(new EdgeMessageType("sgsp"), typeof(SetGroupStatusResponse));
			AddType(new EdgeMessageType("ggsq"), typeof(GetGroupStatusRequest));
			AddType(new EdgeMessageType("ggsp"), typeof(GetGroupStatusResponse));
			AddType(new EdgeMessageType("sgxq"), typeof(SetGroupAttributesRequest));
			AddType(new EdgeMessageType("sgxp"), typeof(SetGroupAttributesResponse));
			AddType(new EdgeMessageType("sgaq"), typeof(SetGroupAttributesForGroupsRequest));
			AddType(new EdgeMessageType("sgap"), typeof(SetGroupAttributesForGroupsResponse));
			AddType(new EdgeMessageType("ggxq"), typeof(GetGroupAttributesRequest));
			AddType(new EdgeMessageType("ggxp"), typeof(GetGroupAttributesResponse));
			AddType(new EdgeMessageType("gxxq"), typeof(GetGroupsAttributesRequest));
			AddType(new EdgeMessageType("gxxp"), typeof(GetGroupsAttributesResponse));
			AddType(new EdgeMessageType("dagq"), typeof(DeleteAllGroupAttributesRequest));
			AddType(new EdgeMessageType("dagp"), typeof(DeleteAllGroupAttributesResponse));
			AddType(new EdgeMessageType("dgxq"), typeof(DeleteGroupAttributesRequest));
			AddType(new EdgeMessageType("dgxp"), typeof(DeleteGroupAttributesResponse));
			AddType(new EdgeMessageType("gagq"), typeof(GetAllGroupAttributesRequest));
			AddType(new EdgeMessageType("gagp"), typeof(GetAllGroupAttributesResponse));
			AddType(new EdgeMessageType("gadq"), typeof(ApplyDeltaToGroupAttributeRequest));
			AddType(new EdgeMessageType("gadp"), typeof(ApplyDeltaToGroupAttributeResponse));
			AddType(new EdgeMessageType("sfgq"), typeof(SearchForGroupsRequest));
			AddType(new EdgeMessageType("sfgp"), typeof(SearchForGroupsResponse));
			AddType(new EdgeMessageType("grgq"), typeof(GetRandomGroupsRequest));
			AddType(new EdgeMessageType("grgp"), typeof(GetRandomGroupsResponse));
			AddType(new EdgeMessageType("rpgq"), typeof(RemovePlayerFromGroupRequest));
			AddType(new EdgeMessageType("rpgp"), typeof(RemovePlayerFromGroupResponse));
			AddType(new EdgeMessageType("cgoq"), typeof(ChangeGroupOwnerRequest));
			AddType(new EdgeMessageType("cgop"), typeof(ChangeGroupOwnerResponse));
			AddType(new EdgeMessageType("cgnq"), typeof(CheckGroupNameRequest));
			AddType(new EdgeMessageType("cgnp"), typeof(CheckGroupNameResponse));
			AddType(new EdgeMessageType("cgxq"), typeof(ChangeGroupNameRequest));
			AddType(new EdgeMessageType("cgxp"), typeof(ChangeGroupNameResponse));
			AddType(new EdgeMessageType("smpq"), typeof(SetMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("smpp"), typeof(SetMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("sgpq"), typeof(SetGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("sgpp"), typeof(SetGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("gmpq"), typeof(GetMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("gmpp"), typeof(GetMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("ggpq"), typeof(GetGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("ggpp"), typeof(GetGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("gamq"), typeof(GetAllMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("gamp"), typeof(GetAllMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("galq"), typeof(GetAllGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("galp"), typeof(GetAllGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dmpq"), typeof(DeleteMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("dmpp"), typeof(DeleteMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dgpq"), typeof(DeleteGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("dgpp"), typeof(DeleteGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dpaq"), typeof(DeleteGroupMemberAttributesForAllMembersRequest));
			AddType(new EdgeMessageType("dpap"), typeof(DeleteGroupMemberAttributesForAllMembersResponse));
			AddType(new EdgeMessageType("damq"), typeof(DeleteAllMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("damp"), typeof(DeleteAllMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dapq"), typeof(DeleteAllGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("dapp"), typeof(DeleteAllGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("pgmq"), typeof(GetPaginatedGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("pgmr"), typeof(GetPaginatedGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("gmaq"), typeof(GetGroupMemberAttributesForPlayersRequest));
			AddType(new EdgeMessageType("gmar"), typeof(GetGroupMemberAttributesForPlayersResponse));
			AddType(new EdgeMessageType("sgrq"), typeof(SubscribeToGroupNotificationsRequest));
			AddType(new EdgeMessageType("sgrp"), typeof(SubscribeToGroupNotificationsResponse));
			AddType(new EdgeMessageType("ugrq"), typeof(UnsubscribeFromGroupNotificationsRequest));
			AddType(new EdgeMessageType("ugrp"), typeof(UnsubscribeFromGroupNotificationsResponse));
			// Although this code ends in q, it belongs to a notification type; nothing here infers
			// a message's direction from the letters of its code.
			AddType(new EdgeMessageType("garq"), typeof(GroupAttributesModifiedNotification));
			AddType(new EdgeMessageType("cgsq"), typeof(CustomGameServerMessageRequest));
			AddType(new EdgeMessageType("cgsp"), typeof(CustomGameServerMessageResponse));
			AddType(new EdgeMessageType("cgnc"), typeof(CustomGameServerNotification));
			AddType(new EdgeMessageType("ddiq"), typeof(DeleteDocumentByIdRequest));
			AddType(new EdgeMessageType("ddip"), typeof(DeleteDocumentByIdResponse));
			// Three-letter codes such as "ddq" sit beside four-letter ones like "ddiq"; both are
			// accepted because the EdgeMessageType constructor takes one to four ASCII bytes.
			AddType(new EdgeMessageType("ddq"), typeof(DeleteDocumentsRequest));
			AddType(new EdgeMessageType("ddp"), typeof(DeleteDocumentsResponse));
			AddType(new EdgeMessageType("gdiq"), typeof(GetDocumentByIdRequest));
			AddType(new EdgeMessageType("gdip"), typeof(GetDocumentByIdResponse));
			AddType(new EdgeMessageType("gdq"), typeof(GetDocumentsRequest));
			AddType(new EdgeMessageType("gdp"), typeof(GetDocumentsResponse));
			AddType(new EdgeMessageType("sdq"), typeof(SetDocumentRequest));
			AddType(new EdgeMessageType("sdp"), typeof(SetDocumentResponse));
			AddType(new EdgeMessageType("sdiq"), typeof(SetDocumentByIdRequest));
			AddType(new EdgeMessageType("sdip"), typeof(SetDocumentByIdResponse));
			AddType(new EdgeMessageType("ecbq"), typeof(ClaimQueuedItemsBeginRequest));
			AddType(new EdgeMessageType("ecbp"), typeof(ClaimQueuedItemsBeginResponse));
			AddType(new EdgeMessageType("eaiq"), typeof(AddQueuedItemsRequest));
			AddType(new EdgeMessageType("eaip"), typeof(AddQueuedItemsResponse));
			AddType(new EdgeMessageType("ecrq"), typeof(ClaimQueuedItemsRollbackRequest));
			AddType(new EdgeMessageType("ecrp"), typeof(ClaimQueuedItemsRollbackResponse));
			AddType(new EdgeMessageType("egiq"), typeof(GetQueuedItemsRequest));
			AddType(new EdgeMessageType("egip"), typeof(GetQueuedItemsResponse));
			AddType(new EdgeMessageType("eccq"), typeof(ClaimQueuedItemsCommitRequest));
			AddType(new EdgeMessageType("eccp"), typeof(ClaimQueuedItemsCommitResponse));
			AddType(new EdgeMessageType("gctq"), typeof(GetCatalogRequest));
			AddType(new EdgeMessageType("gctp"), typeof(GetCatalogResponse));
			AddType(new EdgeMessageType("gceq"), typeof(GetCalendarEventRequest));
			AddType(new EdgeMessageType("gcep"), typeof(GetCalendarEventResponse));
			AddType(new EdgeMessageType("gcsq"), typeof(GetCalendarEventsRequest));
			AddType(new EdgeMessageType("gcsp"), typeof(GetCalendarEventsResponse));
			// ErrorResponse gets its own code with no request partner, so it is looked up like any
			// other type.
			AddType(new EdgeMessageType("ersp"), typeof(ErrorResponse));
		}
		
		/// <summary>
		/// Registers one code/type pair, and only a repeated code is rejected, compared by integer
		/// value through EdgeMessageType equality. A type passed twice with different codes would
		/// not throw: codeToType would gain a second key, and typeToCode would keep only the later
		/// code.
		/// </summary>
		private static void  AddType(EdgeMessageType code, System.Type type)
		{
			// Checked before either table is written, so a rejected code leaves both tables
			// unchanged.
			if (codeToType.ContainsKey(code))
			{
				// GetStringValue turns the packed int back into its characters, so the message
				// shows the readable code.
				throw new GluonException("Code already exists: " + code.GetStringValue());
			}
			// The Hashtable indexer setter adds or replaces without complaint; the ContainsKey
			// check above is what turns a duplicate into an error instead of a silent overwrite.
			codeToType[code] = type;
			// Stores the same EdgeMessageType instance that was used as the key above, so both
			// directions share one object per code.
			typeToCode[type] = code;
		}
		
		/// <summary>
		/// Accepts any EdgeMessageType carrying the right integer, including one built with the int
		/// constructor, since equality ignores which instance was registered.
		/// </summary>
		public static System.Type GetTypeByCode(EdgeMessageType code)
		{
			// Hashtable returns null for a key it lacks, so an unregistered code yields null
			// instead of throwing; a null code makes the Hashtable throw ArgumentNullException.
			return (System.Type) codeToType[code];
		}
		
		/// <summary>
		/// Looks up by the exact System.Type, so a subclass of a registered type is a different key
		/// and is not found.
		/// </summary>
		public static EdgeMessageType GetCodeByType(System.Type type)
		{
			// Returns null for an unregistered type, otherwise the instance AddType stored;
			// EdgeMessageType exposes no setter, so callers sharing that instance cannot change
			// one another's code.
			return (EdgeMessageType) typeToCode[type];
		}
	}
}
