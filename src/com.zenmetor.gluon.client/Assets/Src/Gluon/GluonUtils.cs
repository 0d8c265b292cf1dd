/*
 * Gathers shared client settings and vocabularies: a Facebook login contract with its status enum,
 * a static Config of protocol and SDK constants with edge and distributor server addresses per
 * environment, and enums for authentication, calendar events, disconnects, document handling,
 * owners, errors and endpoints. Config's two static string fields are the only mutable state;
 * everything else is a constant or a type. Every enum numbers its members from 0 in declaration
 * order, so its first member is its default value.
 */
using System;
using UnityEngine;

namespace zenmetor.Gluon
{
	/// <summary>
	/// ERROR is 0, so a default FacebookStatus reads ERROR rather than NOT_STARTED.
	/// </summary>
	public enum FacebookStatus
	{
		ERROR,
		NOT_STARTED,
		LOGGING_IN,
		COMPLETE,
	}

	/// <summary>
	/// Login reports its outcome through a bool callback; auth, id, name and status are read-only
	/// through this interface.
	/// </summary>
	public interface FacebookWrapper
	{
		void Login(Action<bool> onFacebookLoggedIn);

		void Logout();

		string auth { get; }

		string id { get; }

		string name { get; }

		FacebookStatus status { get; }
	}

	public static class Config {

		/// <summary>
		/// Const values are copied into calling code at compile time, so changing protocolVersion
		/// or clientSdkVersion requires dependent assemblies to be rebuilt.
		/// </summary>
		public const int protocolVersion = 1;
		/// <summary>
		/// Unlike the constants, edgeUri and edgeDistribtorUri are mutable statics shared by every
		/// caller, and they stay null until assigned.
		/// </summary>
		public static string edgeUri;
		public static string edgeDistribtorUri;
		public const string clientSdkVersion = "2.0.4";

                /// <summary>
                /// Full edge addresses exist only for stage1, stage2, preprod and prod; there are
                /// none for local, dev, test, load, cert or sub.
                /// </summary>
                public const string edgeUriStage1 = "edge-stage1.game-backend.example:4024";
                public const string edgeUriStage2 = "edge-stage2.game-backend.example:4024";
                public const string edgeUriPreProd = "203.0.113.10:4024";
                public const string edgeUriProd = "edge-prod.game-backend.example:4024";
                

		/// <summary>
		/// These four distributor addresses are complete, each with host, port and path.
		/// </summary>
		public const string edgeDistribtorUriLocal = "lb.local.game-backend.example:8015/edgeServer";
		public const string edgeDistribtorUriStage1 = "lb.stage1.game-backend.example:8015/edgeServer";
		public const string edgeDistribtorUriStage2 = "lb.stage2.game-backend.example:8015/edgeServer";
		public const string edgeDistribtorUriPreProd = "lb.preprod.game-backend.example:8015/edgeServer";

		/// <summary>
		/// These six hold only a prefix; the shared host suffix, port and path are in
		/// edgeDistribtorUriCommon, which begins with a dot. Concatenating edgeDistribtorUriDev
		/// with it gives a string of the same shape as the complete addresses above.
		/// </summary>
		public const string edgeDistribtorUriDev = "lb" + ".dev";
		public const string edgeDistribtorUriTest = "lb" + ".test";
		public const string edgeDistribtorUriLoad = "lb" + ".load" ;
		public const string edgeDistribtorUriCert = "lb" + ".cert" ;
		public const string edgeDistribtorUriSub = "lb" + ".sub" ;
		public const string edgeDistribtorUriProd = "lb" + ".prod";

		public const string edgeDistribtorUriCommon = ".game-backend.example:8015/edgeServer"; //common part

	}
	
	public enum AuthenticationState {
		AUTHENTICATING,
		ALREADY_AUTHENTICATED,
		ERROR
	}
	
	public enum CalendarEventState {
		ACTIVE,
		CONSUMING,
		CONSUMED
	}
	
	/// <summary>
	/// NONE is 0, so a default DisconnectReason reads NONE.
	/// </summary>
	public enum DisconnectReason {
		NONE,
		ClientInitiated,
		ServerDisconnected,
		NetworkError
	}
	
	public enum ExistingDocumentMode {
		REPLACE,
		OVERWRITE,
		ABORT,
		IGNORE
	}
	
	public enum EntityType {
		PLAYER,
		GROUP
	}
	
	public enum DocumentOwnerType {
		PLAYER,
		GAME,
		GROUP,
		ADMINISTRATOR
	}

	public enum ErrorAction {
                DISCARD,
                HOLD_AND_RESEND,
                FIX_AND_RESEND
        }

	/// <summary>
	/// Values follow declaration order from 0, so reordering or inserting members changes the
	/// number of every later member wherever these values are stored or sent as integers.
	/// </summary>
	public enum ErrorType {
                DUPLICATE_TRANSACTION,
                DUPLICATE_TRANSACTION_FAILURE,
                DUPLICATE_TRANSACTION_SUCCESS,
                DUPLICATE_TRANSACTION_WAITING,
                UNKNOWN_ERROR,
                CANNOT_PROCESS_REQUEST,
                INVALID_REQUEST_MESSAGE,
                INVALID_GAMEID,
                INVALID_PLAYERID,
                INVALID_REQUEST_DEPRECATED,
                INVALID_REQUEST_PARAMETERS,
                INVALID_SESSION,
                SESSION_EXPIRED,
                USER_NOT_FOUND,
                PLAYER_ALREADY_EXISTS,
                PLAYER_NOT_FOUND,
                ACCOUNT_NAME_TAKEN,
                AUTHENTICATION_FAILURE,
                REGISTRATION_FAILURE,
                CREDENTIAL_NOT_FOUND,
                UNSUPPORTED_ACCOUNT_TYPE,
                CREATE_PLAYER_ERROR,
                RETIRE_PLAYER_ERROR,
                INVALID_MATCH_MAKER_NAME,
                CREDENTIAL_ALREADY_ATTACHED_TO_SAME_PLAYER,
                CREDENTIAL_ATTACHED_TO_DIFFERENT_PLAYER,
                RESOLVE_CONFLICT_ERROR,
                FACEBOOK_CREDENTIAL_VALIDATION_ERROR,
                CURRENT_NICKNAME_INVALID,
                PLAYER_ATTACHED_TO_DIFFERENT_CREDENTIAL,
                INVALID_EMAIL,
                INVALID_PASSWORD,
                NEED_NEW_PASSWORD,
                TEMPORARY_PASSWORD_EXPIRED,
                LOCK_EXISTS,
                GROUP_ALREADY_EXISTS,
                GROUP_DOES_NOT_EXIST,
                UNKNOWN_MAIL_RECEIPENT,
                INVALID_MAIL_ID,
                UNKNOWN_CHAT_RECEIPENT,
                PLAYER_MUTED,
                PLAYER_NOT_JOINED_ROOM,
                LEADERBOARD_SERVER_DOWN,
                LEADERBOARD_NO_DATA,
                MATCHMAKING_SERVER_DOWN,
                ALREADY_CONSUMED,
                RECEIPT_NOT_FOUND,
                BAD_PLAYER_ID,
                UNKNOWN_PRODUCT,
                NOT_VALID,
                DECODE_FAILED,
                BAD_BID,
                RETRIEVED_BID_MISMATCH,
                VERIFY_EXCEPTION,
                RETRIEVED_PLAYER_MISMATCH,
                INVALID_IAP_RECEIPT_VERIFICATION_URL,
                IAP_INVALID,
                IAP_GAME_MISMATCH,
                IAP_PLAYER_MISMATCH,
                IAP_DOES_NOT_EXIST,
                IAP_ALREADY_CONSUMED,
                IAP_CONSUME_FAILED,
                IAP_PARSE_FAILED,
                FILE_EXISTS,
                NON_UNIQUE,
                FILE_TRANSFER_ERROR,
                FILE_NOT_FOUND,
                QUEUE_FULL,
                ITEMS_NOT_AVAILABLE,
                URBAN_AIRSHIP_KEY_OR_SECRET_NOT_AVAILABLE,
                GLUID_DISABLED,
                EMPTY_EDGELB_RESPONSE,
                SERVER_MAINTENANCE,
                OUT_OF_SERVICE,
                UPDATE_REQUIRED,
                INVALID_REGION,
                UNKNOWN_EDGELB_RESPONSE,
                INVALID_PARAMETERS,
                TIMEOUT,
                CANCELLED,
                NOT_CONNECTED,
                ALREADY_LOGGED_IN,
                NOT_LOGGED_IN,
                EXCEPTION,
                SEND_ERROR,
                /// <summary>
                /// NO_ERROR is not 0; default(ErrorType) is DUPLICATE_TRANSACTION, so an unset
                /// ErrorType does not mean no error.
                /// </summary>
                NO_ERROR,
                CGS_ERROR
	}
    /// <summary>
    /// Config has a distributor constant named after each member, with Sub in place of SUBMISSION.
    /// </summary>
    public enum Endpoint {
           LOCAL,
           STAGE1,
           STAGE2,
           PREPROD,
           DEV,
           TEST,
           LOAD,
           CERT,
           SUBMISSION,
           PROD
	}
}
