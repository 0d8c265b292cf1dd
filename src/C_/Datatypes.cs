/*
 * Defines plain data messages exchanged with services: request types derive from
 * AbstractGluonMessage and carry an inherited passthrough value, while response types derive from
 * AbstractGluonResponseMessage and end their text with the inherited StatusToString output. Most
 * request types have two constructors, one that leaves passthrough null and one that takes it. The
 * account requests run passwords through Common.EncodeMD5 and stamp fixed protocol and SDK version
 * values. Responses have only empty constructors and public setters, so their data is assigned
 * after construction. Each ToString override builds a labelled multi-line dump and expands list
 * properties entry by entry only when the list is not null.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;


namespace zenmetor.Gluon
{
  /*
   * RegisterEmailPlayerRequest
   *
   * */
   public class RegisterEmailPlayerRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Builds a registration request with passthrough left null. The password property receives
      /// the value returned by Common.EncodeMD5, not the text the caller passed in.
      /// </summary>
      public RegisterEmailPlayerRequest(string loginId, string email, string password, string gameId)
      {
         this.loginId = loginId;
         this.email = email;
         // Encoding happens only in the constructors. Assigning the password property later stores
         // the value exactly as given, so code that sets it directly must encode it first to keep
         // the same form.
         this.password = Common.EncodeMD5(password);
         this.gameId = gameId;
         // Both constructors stamp the same fixed protocol and SDK version values. Change them
         // together, or requests built through the two overloads will carry different versions.
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

	      // Nulling the inherited passthrough explicitly means the two overloads differ only in
	      // that one value.
	      passthrough = null;
      }

	   /// <summary>
	   /// Same steps as the four-argument constructor, including the password encoding and version
	   /// values, but stores the supplied passthrough on the base message.
	   /// </summary>
	   public RegisterEmailPlayerRequest(string loginId, string email, string password, string gameId, string passthrough)
      {
         this.loginId = loginId;
         this.email = email;
         this.password = Common.EncodeMD5(password);
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

         this.passthrough = passthrough;
      }

      public string loginId                        { get; set;}
      public string email                          { get; set;}
      public string password                       { get; set;}
      public string gameId                         { get; set;}
      public int    protocolVersion                { get; set;}
      public string clientSdkVersion               { get; set;}

      /// <summary>
      /// Writes one labelled line per property. Concatenating a null string yields empty text, so a
      /// null email prints as "  email: " with nothing after it. The password line shows the
      /// encoded value held in the property.
      /// </summary>
      public override string ToString()
      {
         string retVal = "RegisterEmailPlayerRequest: \n"
                       + "  loginId: "           + loginId           + "\n"
                       + "  email: "             + email             + "\n"
                       + "  password: "          + password          + "\n"
                       + "  gameId: "            + gameId            + "\n"
                       + "  protocolVersion: "   + protocolVersion   + "\n"
                       + "  clientSdkVersion: "  + clientSdkVersion  + "\n"
                       + "  passthrough: "       + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * RegisterEmailPlayerResponse
   *
   * */
   public class RegisterEmailPlayerResponse : AbstractGluonResponseMessage
   {
      /// <summary>
      /// Leaves every property at its default: null for the strings and playerInfo, and
      /// DateTime.MinValue for expireTime. A deserializer or caller must fill them in afterwards.
      /// </summary>
      public RegisterEmailPlayerResponse()
      {
      }

      public string     session        { get; set;}
      public PlayerInfo playerInfo     { get; set;}
      public string     loginId        { get; set;}
      /// <summary>
      /// If this is never assigned, ToString prints DateTime.MinValue's text instead of omitting
      /// the line.
      /// </summary>
      public DateTime   expireTime     { get; set;}

      /// <summary>
      /// playerInfo is inserted through its own string form on the line after its label, and the
      /// inherited status text is appended last on an indented line.
      /// </summary>
      public override string ToString()
      {
         string retVal = "RegisterEmailPlayerResponse: \n"
                       + "  session: "       + session                
                       + "\n  playerInfo: \n" + playerInfo            
                       + "\n  loginId: "      + loginId                
                       + "\n  expireTime: "   + expireTime             + "\n"
                       + "  "                + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ForgotEmailPasswordRequest
   *
   * */
   public class ForgotEmailPasswordRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Builds a password reset request that carries only the email and game id, plus the same
      /// fixed version values as the other account requests and a null passthrough.
      /// </summary>
      public ForgotEmailPasswordRequest(string email, string gameId)
      {
         this.email = email;
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

	      passthrough = null;
      }

	   /// <summary>
	   /// Identical to the two-argument constructor except that the caller's passthrough is stored.
	   /// </summary>
	   public ForgotEmailPasswordRequest(string email, string gameId, string passthrough)
      {
         this.email = email;
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

         this.passthrough = passthrough;
      }

      public string email                          { get; set;}
      public string gameId                         { get; set;}
      public int    protocolVersion                { get; set;}
      public string clientSdkVersion               { get; set;}

      public override string ToString()
      {
         string retVal = "ForgotEmailPasswordRequest: \n"
                       + "  email: "             + email             + "\n"
                       + "  gameId: "            + gameId            + "\n"
                       + "  protocolVersion: "   + protocolVersion   + "\n"
                       + "  clientSdkVersion: "  + clientSdkVersion  + "\n"
                       + "  passthrough: "       + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ForgotEmailPasswordResponse
   *
   * */
   public class ForgotEmailPasswordResponse : AbstractGluonResponseMessage
   {
      public ForgotEmailPasswordResponse()
      {
      }

      /// <summary>
      /// Prints only the header and the inherited status text, because this response declares no
      /// properties of its own.
      /// </summary>
      public override string ToString()
      {
         string retVal = "ForgotEmailPasswordResponse: \n"
                       + "  "                + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * UpdateEmailPasswordRequest
   *
   * */
   public class UpdateEmailPasswordRequest : AbstractGluonMessage
   {
      /// <summary>
      /// The old and new passwords are each passed through Common.EncodeMD5 separately. Both
      /// properties therefore hold values in the same encoded form as RegisterEmailPlayerRequest's
      /// password.
      /// </summary>
      public UpdateEmailPasswordRequest(string email, string oldPassword, string newPassword, string gameId)
      {
         this.email = email;
         this.oldPassword = Common.EncodeMD5(oldPassword);
         this.newPassword = Common.EncodeMD5(newPassword);
               
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

	      passthrough = null;
      }

	   /// <summary>
	   /// Repeats both encodings and the version stamping of the four-argument constructor, adding
	   /// only the supplied passthrough.
	   /// </summary>
	   public UpdateEmailPasswordRequest(string email, string oldPassword, string newPassword, string gameId, string passthrough)
      {
         this.email = email;
         this.oldPassword = Common.EncodeMD5(oldPassword);
         this.newPassword = Common.EncodeMD5(newPassword);
        
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

         this.passthrough = passthrough;
      }

      public string email                          { get; set;}
      public string oldPassword                    { get; set;}
      public string newPassword                    { get; set;}
      public string gameId                         { get; set;}
      public int    protocolVersion                { get; set;}
      public string clientSdkVersion               { get; set;}

      /// <summary>
      /// Prints both stored password values, which are the encoded forms and not the caller's
      /// original text.
      /// </summary>
      public override string ToString()
      {
         string retVal = "UpdateEmailPasswordRequest: \n"
                       + "  email: "             + email             + "\n"
                       + "  oldPassword: "       + oldPassword       + "\n"
                       + "  newPassword: "       + newPassword       + "\n"
                       + "  gameId: "            + gameId            + "\n"
                       + "  protocolVersion: "   + protocolVersion   + "\n"
                       + "  clientSdkVersion: "  + clientSdkVersion  + "\n"
                       + "  passthrough: "       + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * UpdateEmailPasswordResponse
   *
   * */
   public class UpdateEmailPasswordResponse : AbstractGluonResponseMessage
   {
      public UpdateEmailPasswordResponse()
      {
      }

      /// <summary>
      /// Shows only the status text, since this response has no fields of its own.
      /// </summary>
      public override string ToString()
      {
         string retVal = "UpdateEmailPasswordResponse: \n"
                       + "  "                + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ServiceAttached
   *
   * Message published by a Blade when it has started operating that delivers its ServiceType
   *
   * */
   public class ServiceAttached : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the given service type. The parameterless overload below leaves serviceType at its
      /// default until something assigns it.
      /// </summary>
      public ServiceAttached(ServiceType serviceType)
      {
         this.serviceType = serviceType;
      }

      // default constructor for generic network serialization to instantiate empty for population later
      public ServiceAttached()
      {
      }

      /// <summary>
      /// When the parameterless constructor is used and nothing assigns this property, it keeps the
      /// enum's zero value.
      /// </summary>
      public ServiceType serviceType               { get; set;}
   }
   /***********************************************/
   
  /*
   * SessionNotification
   *
   * Message published by the Lobby that delivers the connection session
   *
   * */
   public class SessionNotification : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the session string as given, with no check for null or empty input.
      /// </summary>
      public SessionNotification(string session)
      {
         this.session = session;
      }

      // default constructor for generic network serialization to instantiate empty for population later
      public SessionNotification()
      {
      }

      public string session         // extended connection session
      { 
         get; 
         set;
      }
   }
   /***********************************************/

  /*
   * PlayerAuthorized
   *
   * Message published by the Lobby that delivers return data needed to support
   * finishing socket connection handshake
   *
   * */
   public class PlayerAuthorized : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the player id and edge server address as given. Neither value is checked for null
      /// or empty here.
      /// </summary>
      public PlayerAuthorized(string playerId, string edgeServerAddress)
      {
         this.playerId = playerId;
         this.edgeServerAddress = edgeServerAddress;
      }

      // default constructor for generic network serialization to instantiate empty for population later
      public PlayerAuthorized()
      {
      }

      public string playerId
      { 
         get; 
         set;
      }

      public string edgeServerAddress
      {
         get;
         set;
      }
   }
   /***********************************************/

  /*
   * DisconnectionNotification
   *
   * Message published by the Edge server that Lobby uses for bookkeeping; notes the
   * reason that the host disconnected
   *
   * */
   public class DisconnectionNotification : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the disconnect reason unchanged. A null reason is allowed and stays null.
      /// </summary>
      public DisconnectionNotification(string reason)
      {
         this.reason = reason;
      }

      // default constructor for generic network serialization to instantiate empty for population later
      public DisconnectionNotification()
      {
      }

      public string reason
      { 
         get; 
         set;
      }
   }
   /***********************************************/

  /*
   * GetCurrentUTCTimeRequest
   *
   * */
   public class GetCurrentUTCTimeRequest : AbstractGluonMessage
   {
      /// <summary>
      /// This request carries nothing except the inherited passthrough, because it declares no
      /// other properties.
      /// </summary>
      public GetCurrentUTCTimeRequest(string passthrough)
      {
         this.passthrough = passthrough;
      }

      /// <summary>
      /// The parameterless form sets passthrough to null explicitly, matching the other
      /// single-passthrough requests.
      /// </summary>
      public GetCurrentUTCTimeRequest()
      {
         passthrough = null;
      }
      
      public override string ToString()
      {
         string retVal = "GetCurrentUTCTimeRequest: \n"
                       + "  passthrough: "       + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetCurrentUTCTimeResponse
   *
   * */
   public class GetCurrentUTCTimeResponse : AbstractGluonResponseMessage
   {
      public GetCurrentUTCTimeResponse()
      {
      }

      /// <summary>
      /// Remains DateTime.MinValue until assigned, and that is what ToString prints for a response
      /// that was never filled.
      /// </summary>
      public DateTime   time         { get; set;}
      
      public override string ToString()
      {
         // Puts the status text on its own indented line after the time value.
         string retVal = "GetCurrentUTCTimeResponse: \n"
                       + "  time: "         + time         
                       + "\n  "                + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SetAttributesRequest
   *
   * */
   public class SetAttributesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Keeps a reference to the caller's list rather than copying it, so later changes to that
      /// list also appear in this request and in its ToString output.
      /// </summary>
      public SetAttributesRequest(string playerId, List<PlayerAttribute> attributes)
      {
         this.playerId = playerId;
         this.attributes = attributes;
         
	      passthrough = null;
      }

      public SetAttributesRequest(string playerId, List<PlayerAttribute> attributes, string passthrough)
      {
         this.playerId   = playerId;
         this.attributes = attributes;
       
         this.passthrough = passthrough;
      }

      public string          playerId               { get; set;}
      public List<PlayerAttribute> attributes       { get; set;}

      /// <summary>
      /// The null check is needed because a foreach over a null list would throw. Each attribute is
      /// printed through its own string form followed by a newline, so two attributes a1 and a2
      /// give "a1\na2\n", then the extra "\n" before the passthrough line.
      /// </summary>
      public override string ToString()
      {
         string attrString = string.Empty;
         if (null != attributes)
         {
            foreach (PlayerAttribute attr in attributes)
            {
               attrString += attr + "\n";
            }
         }
         string retVal = "SetAttributesRequest: \n"
                       + "  playerId: "    + playerId   + "\n"
                       + "  attributes: \n"     + attrString + "\n"
                       + "  passthrough: "      + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SetAttributesResponse
   *
   * */
   public class SetAttributesResponse : AbstractGluonResponseMessage
   {
      public SetAttributesResponse()
      {
      }

      public PlayerInfo playerInfo { get; set;}

      public override string ToString()
      {
         string retVal = "SetAttributesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo   
                       + "\n  "                  + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SetAttributesForPlayersRequest
   *
   * */
   public class SetAttributesForPlayersRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Carries several players' attribute sets in one request and keeps the caller's list
      /// reference without copying it.
      /// </summary>
      public SetAttributesForPlayersRequest(List<PlayerAndAttributes> playerAndAttributes)
      {
         this.playerAndAttributes = playerAndAttributes;
         
	      passthrough = null;
      }

      public SetAttributesForPlayersRequest(List<PlayerAndAttributes> playerAndAttributes, string passthrough)
      {
         this.playerAndAttributes   = playerAndAttributes;
         this.passthrough           = passthrough;
      }

      public List<PlayerAndAttributes> playerAndAttributes { get; set;}

      /// <summary>
      /// Follows the same pattern as SetAttributesRequest: one entry per line when the list is
      /// non-null, and just an empty line under the label when it is null or empty.
      /// </summary>
      public override string ToString()
      {
         string paaString = string.Empty;
         if (null != playerAndAttributes)
         {
            foreach (PlayerAndAttributes paa in playerAndAttributes)
            {
               paaString += paa + "\n";
            }
         }
         string retVal = "SetAttributesForPlayersRequest: \n"
                       + "  playerAndAttributes: \n"     + paaString + "\n"
                       + "  passthrough: "      + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SetAttributesForPlayersResponse
   *
   * */
   public class SetAttributesForPlayersResponse : AbstractGluonResponseMessage
   {
      public SetAttributesForPlayersResponse()
      {
      }

      /// <summary>
      /// May remain null if the response never fills it; ToString allows for this with its null
      /// check.
      /// </summary>
      public List<PlayerAndAttributes> playerAndAttributes 
      { 
         get; 
         set;
      }   

      public override string ToString()
      {
         // Builds the entry lines before the final string because each entry ends with its own
         // newline. One entry p1 gives "  playerAndAttributes: \np1\n\n" followed by the status.
         string paaString = string.Empty;
         if (null != playerAndAttributes)
         {
            foreach (PlayerAndAttributes paa in playerAndAttributes)
            {
               paaString += paa + "\n";
            }
         }
         string retVal = "SetAttributesForPlayersResponse: \n"
                         + "  playerAndAttributes: \n"     + paaString + "\n"
                         + "  "                + StatusToString();
         return retVal;
      }
   }

   /***********************************************/

  /*
   * GetAttributesRequest
   *
   * */
   public class GetAttributesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Names the attributes to fetch for one player and keeps the caller's list reference. An
      /// empty list is stored as given.
      /// </summary>
      public GetAttributesRequest(string playerId, List<string> attributeNames)
      {
         this.playerId = playerId;
         this.attributeNames = attributeNames;
         
	      passthrough = null;
      }

      public GetAttributesRequest(string playerId, List<string> attributeNames, string passthrough)
      {
         this.playerId       = playerId;
         this.attributeNames = attributeNames;
       
         this.passthrough = passthrough;
      }

      public string       playerId         { get; set;}
      public List<string> attributeNames  { get; set;}

      /// <summary>
      /// Each name is followed by two spaces instead of a newline, so ["level","xp"] prints as
      /// "level  xp  " on one line. A null list prints nothing after the label.
      /// </summary>
      public override string ToString()
      {
         string nameString = string.Empty;
         if (null != attributeNames)
         {
            foreach (string attrName in attributeNames)
            {
               nameString += attrName + "  ";
            }
         }
         string retVal = "GetAttributesRequest: \n"
                       + "  playerId: "        + playerId     + "\n"
                       + "  attributeNames: "  + nameString   + "\n"
                       + "  passthrough: "     + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetAttributesResponse
   *
   * */
   public class GetAttributesResponse : AbstractGluonResponseMessage
   {
      public GetAttributesResponse()
      {
      }

      /// <summary>
      /// Returns the player's info together with the requested attributes. Either property may stay
      /// null if the response does not fill it.
      /// </summary>
      public PlayerInfo           playerInfo { get; set;}   
      public List<PlayerAttribute>      attributes { get; set;}

      public override string ToString()
      {
         string attrString = string.Empty;
         if (null != attributes)
         {
            foreach (PlayerAttribute attr in attributes)
            {
               attrString += attr + "\n";
            }
         }
         // attrString already ends each entry with a newline, so the status follows straight after
         // it. With no attributes the text reads "  attributes: \n  " and then the status. With
         // one attribute a it reads "  attributes: \na\n  " and then the status.
         string retVal = "GetAttributesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo    
                       + "\n  attributes: \n"     + attrString 
                       + "  "                    + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * DeleteAllAttributesRequest
   *
   * */
   public class DeleteAllAttributesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Identifies the player whose attributes are all to be removed. The player id is the only
      /// data besides passthrough.
      /// </summary>
      public DeleteAllAttributesRequest(string playerId)
      {
         this.playerId = playerId;
         
	      passthrough = null;
      }

      public DeleteAllAttributesRequest(string playerId, string passthrough)
      {
         this.playerId       = playerId;
       
         this.passthrough = passthrough;
      }

      public string playerId         { get; set;}

      public override string ToString()
      {
         string retVal = "DeleteAllAttributesRequest: \n"
                       + "  playerId: "        + playerId     + "\n"
                       + "  passthrough: "     + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * DeleteAllAttributesResponse
   *
   * */
   public class DeleteAllAttributesResponse : AbstractGluonResponseMessage
   {
      public DeleteAllAttributesResponse()
      {
      }

      public PlayerInfo playerInfo { get; set;}

      /// <summary>
      /// Prints playerInfo under its label and then the status on an indented line.
      /// </summary>
      public override string ToString()
      {
         string retVal = "DeleteAllAttributesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo   
                       + "\n  "                  + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * DeleteAttributesRequest
   *
   * */
   public class DeleteAttributesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Identifies the named attributes to remove for one player, keeping the caller's list
      /// reference.
      /// </summary>
      public DeleteAttributesRequest(string playerId, List<string> attributeNames)
      {
         this.playerId       = playerId;
         this.attributeNames = attributeNames;
         
	      passthrough = null;
      }

      public DeleteAttributesRequest(string playerId, List<string> attributeNames, string passthrough)
      {
         this.playerId       = playerId;
         this.attributeNames = attributeNames;
       
         this.passthrough = passthrough;
      }

      public string       playerId          { get; set;}
      public List<string> attributeNames    { get; set;}

      /// <summary>
      /// Joins names with two trailing spaces each, the same way as GetAttributesRequest.
      /// </summary>
      public override string ToString()
      {
         string nameString = string.Empty;
         if (null != attributeNames)
         {
            foreach (string attrName in attributeNames)
            {
               nameString += attrName + "  ";
            }
         }
         string retVal = "DeleteAttributesRequest: \n"
                       + "  playerId: "        + playerId     + "\n"
                       + "  attributeNames: "  + nameString   + "\n"
                       + "  passthrough: "     + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * DeleteAttributesResponse
   *
   * */
   public class DeleteAttributesResponse : AbstractGluonResponseMessage
   {
      public DeleteAttributesResponse()
      {
      }

      public PlayerInfo playerInfo { get; set;}

      public override string ToString()
      {
         string retVal = "DeleteAttributesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo   
                       + "\n  "                  + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetAllAttributesRequest
   *
   * */
   public class GetAllAttributesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Asks for every attribute of one player, so no name list is carried.
      /// </summary>
      public GetAllAttributesRequest(string playerId)
      {
         this.playerId = playerId;
         
	      passthrough = null;
      }

      public GetAllAttributesRequest(string playerId, string passthrough)
      {
         this.playerId       = playerId;
       
         this.passthrough = passthrough;
      }

      public string playerId         { get; set;}

      public override string ToString()
      {
         string retVal = "GetAllAttributesRequest: \n"
                       + "  playerId: "        + playerId     + "\n"
                       + "  passthrough: "     + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetAllAttributesResponse
   *
   * */
   public class GetAllAttributesResponse : AbstractGluonResponseMessage
   {
      public GetAllAttributesResponse()
      {
      }

      public PlayerInfo           playerInfo { get; set;}   
      public List<PlayerAttribute>      attributes { get; set;}
      
      /// <summary>
      /// Formats output the same way as GetAttributesResponse: one attribute per line, then the
      /// status directly after the last entry.
      /// </summary>
      public override string ToString()
      {
         string attrString = string.Empty;
         if (null != attributes)
         {
            foreach (PlayerAttribute attr in attributes)
            {
               attrString += attr + "\n";
            }
         }
         string retVal = "GetAllAttributesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo    
                       + "\n  attributes: \n"     + attrString 
                       + "  "                    + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetAttributesForPlayersResponse
   *
   * */
   public class GetAttributesForPlayersResponse : AbstractGluonResponseMessage
   {
      public GetAttributesForPlayersResponse()
      {
      }
   
      /// <summary>
      /// The property name here is playerAndAttributesList, unlike the playerAndAttributes name in
      /// the SetAttributesForPlayers messages, so serializers and callers must use this exact name.
      /// </summary>
      public List<PlayerAndAttributes> playerAndAttributesList 
      {
         get; 
         set;
      }   

      /// <summary>
      /// Entries are separated by two spaces rather than newlines, so two entries print on one line
      /// as "p1  p2  ", followed by a newline and the status.
      /// </summary>
      public override string ToString()
      {
         string paaString = string.Empty;
         if (null != playerAndAttributesList)
         {
            foreach (PlayerAndAttributes attr in playerAndAttributesList)
            {
               paaString += attr + "  ";
            }
         }
         string retVal = "GetAttributesForPlayersResponse: \n"
                       + "  playerAndAttributesList: \n"       + paaString 
                       + "\n  "                    + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * CheckNickNameRequest
   *
   * */
   public class CheckNickNameRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Builds a nickname check request with the same fixed version values as the account requests
      /// and a null passthrough.
      /// </summary>
      public CheckNickNameRequest(string nickName, string gameId)
      {
         this.nickName = nickName;
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

	      passthrough = null;
      }

	   /// <summary>
	   /// Same as the two-argument form except that it stores the supplied passthrough.
	   /// </summary>
	   public CheckNickNameRequest(string nickName, string gameId, string passthrough)
      {
         this.nickName = nickName;
         this.gameId = gameId;
         protocolVersion = 1;
         clientSdkVersion = "2.0.4";

         this.passthrough = passthrough;
      }

      public string nickName                       { get; set;}
      public string gameId                         { get; set;}
      public int    protocolVersion                { get; set;}
      public string clientSdkVersion               { get; set;}

      public override string ToString()
      {
         string retVal = "CheckNickNameRequest: \n"
                       + "  nickName: "          + nickName          + "\n"
                       + "  gameId: "            + gameId            + "\n"
                       + "  protocolVersion: "   + protocolVersion   + "\n"
                       + "  clientSdkVersion: "  + clientSdkVersion  + "\n"
                       + "  passthrough: "       + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * CheckNickNameResponse
   *
   * */
   public class CheckNickNameResponse : AbstractGluonResponseMessage
   {
      public CheckNickNameResponse()
      {
      }

      /// <summary>
      /// Holds the nickname returned with the status. It stays null if the response is not filled.
      /// </summary>
      public string nickName { get; set;}

      public override string ToString()
      {
         string retVal = "CheckNickNameResponse: \n"
                       + "  nickName: "     + nickName
                       + "\n  "             + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SetCurrenciesRequest
   *
   * */
   public class SetCurrenciesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Keeps the caller's currency list reference without copying. A null list is accepted and
      /// handled by ToString.
      /// </summary>
      public SetCurrenciesRequest(List<Currency> currencies)
      {
         this.currencies = currencies;
         
	      passthrough = null;
      }

      public SetCurrenciesRequest(List<Currency> currencies, string passthrough)
      {
         this.currencies     = currencies;
         this.passthrough = passthrough;
      }

      public List<Currency> currencies { get; set;}

      /// <summary>
      /// currencyString starts with a newline so that each currency lands on its own line below the
      /// label. Two currencies c1 and c2 give "  currencies: \nc1\nc2\n  passthrough: ". A null or
      /// empty list leaves just "\n", so the passthrough line follows right after the label.
      /// </summary>
      public override string ToString()
      {
         string currencyString = "\n";
         if (null != currencies)
         {
            foreach (Currency currency in currencies)
            {
               currencyString += currency + "\n";
            }
         }
         string retVal = "SetCurrenciesRequest: \n"
                       + "  currencies: " + currencyString    
                       + "  passthrough: "      + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SetCurrenciesResponse
   *
   * */
   public class SetCurrenciesResponse : AbstractGluonResponseMessage
   {
      public SetCurrenciesResponse()
      {
      }

      public PlayerInfo playerInfo { get; set;}

      public override string ToString()
      {
         string retVal = "SetCurrenciesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo   
                       + "\n  "                  + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetCurrenciesRequest
   *
   * */
   public class GetCurrenciesRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Requests the currency data without arguments, leaving passthrough null.
      /// </summary>
      public GetCurrenciesRequest()
      {
         passthrough = null;
      }

      public GetCurrenciesRequest(string passthrough)
      {
         this.passthrough  = passthrough;
      }
      
      public override string ToString()
      {
         string retVal = "GetCurrenciesRequest: \n"
                       + "  passthrough: "       + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * GetCurrenciesResponse
   *
   * */
   public class GetCurrenciesResponse : AbstractGluonResponseMessage
   {
      public GetCurrenciesResponse()
      {
      }

      /// <summary>
      /// Returns player info alongside the full currency list. Both properties stay null until
      /// filled.
      /// </summary>
      public PlayerInfo        playerInfo { get; set;}   
      public List<Currency>    currencies { get; set;}
      
      public override string ToString()
      {
         string currencyString = "\n";
         if (null != currencies)
         {
            foreach (Currency currency in currencies)
            {
               currencyString += currency + "\n";
            }
         }
         // Uses the same leading-newline layout as SetCurrenciesRequest, so each currency sits on
         // its own line before the status.
         string retVal = "GetCurrenciesResponse: \n"
                       + "  playerInfo: \n"       + playerInfo    
                       + "\n  currencies: "     + currencyString 
                       + "  "                    + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ApplyCurrencyDeltaRequest
   *
   * */
   public class ApplyCurrencyDeltaRequest : AbstractGluonMessage
   {
      /// <summary>
      /// currencyType and delta are plain ints stored as given. No range check is made here, so
      /// zero or negative deltas pass through unchanged.
      /// </summary>
      public ApplyCurrencyDeltaRequest(int currencyType, int delta)
      {
         this.currencyType = currencyType;
         this.delta = delta;
         
	      passthrough = null;
      }

      public ApplyCurrencyDeltaRequest(int currencyType, int delta, string passthrough)
      {
         this.currencyType = currencyType;
         this.delta        = delta;
       
         this.passthrough  = passthrough;
      }

      public int currencyType { get; set;}
      public int delta        { get; set;}

      public override string ToString()
      {
         string retVal = "ApplyCurrencyDeltaRequest: \n"
                       + "  currencyType: "   + currencyType + "\n"
                       + "  delta: "          + delta        + "\n"
                       + "  passthrough: "    + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ApplyCurrencyDeltaResponse
   *
   * */
   public class ApplyCurrencyDeltaResponse : AbstractGluonResponseMessage
   {
      public ApplyCurrencyDeltaResponse()
      {
      }

      /// <summary>
      /// Carries both the player info and a single currency value. ToString puts each on the line
      /// after its label.
      /// </summary>
      public PlayerInfo playerInfo { get; set;}
      public Currency currency     { get; set;}

      public override string ToString()
      {
         string retVal = "ApplyCurrencyDeltaResponse: \n"
                       + "  playerInfo: \n"   + playerInfo   + "\n"
                       + "  currency: \n"     + currency     + "\n"
                       + "  "                 + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * CreateWalletReceiptRequest
   *
   * */
   public class CreateWalletReceiptRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Stores all four receipt values as given with a null passthrough. The receipt data string
      /// is not checked or transformed here.
      /// </summary>
      public CreateWalletReceiptRequest(int currencyType, string providerType, string receiptData, ReceiptState initialState)
      {
         this.currencyType  = currencyType; 
         this.providerType  = providerType;
         this.receiptData   = receiptData;
         this.initialState  = initialState;

         passthrough        = null;
      }

      /// <summary>
      /// Identical to the four-argument constructor except that it keeps the supplied passthrough.
      /// </summary>
      public CreateWalletReceiptRequest(int currencyType, string providerType, string receiptData, ReceiptState initialState, string passthrough)
      {
         this.currencyType  = currencyType; 
         this.providerType  = providerType;
         this.receiptData   = receiptData;
         this.initialState  = initialState;

         this.passthrough   = passthrough;
      }

      public int          currencyType       { get; set;}
      public string       providerType       { get; set;}
      public string       receiptData        { get; set;}
      public ReceiptState initialState       { get; set;}

      public override string ToString()
      {
         string retVal = "CreateWalletReceiptRequest: \n"
                       + "  currencyType: "   + currencyType + "\n"
                       + "  providerType: "   + providerType + "\n"
                       + "  receiptData: "    + receiptData  + "\n"
                       + "  initialState: "   + initialState + "\n"
                       + "  passthrough: "    + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * CreateWalletReceiptResponse
   *
   * */
   public class CreateWalletReceiptResponse : AbstractGluonResponseMessage
   {
      public CreateWalletReceiptResponse()
      {
      }

      /// <summary>
      /// Echoes currencyType, providerType and initialState from the request and adds a receiptId.
      /// The ints and enum keep their zero defaults until assigned.
      /// </summary>
      public PlayerInfo   playerInfo     { get; set;}
      public int          currencyType   { get; set;}
      public string       providerType   { get; set;}
      public string       receiptId      { get; set;}
      public ReceiptState initialState   { get; set;}

      public override string ToString()
      {
         string retVal = "CreateWalletReceiptResponse: \n"
                       + "  playerInfo: \n"   + playerInfo   + "\n"
                       + "  currencyType: "   + currencyType + "\n"
                       + "  providerType: "   + providerType + "\n"
                       + "  receiptId: "      + receiptId    + "\n"
                       + "  initialState: "   + initialState + "\n"
                       + "  "                 + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ValidateInAppPurchaseRequest
   *
   * */
   public class ValidateInAppPurchaseRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Carries the receipt string to validate, stored unchanged, with passthrough left null.
      /// </summary>
      public ValidateInAppPurchaseRequest(string receipt)
      {
         this.receipt = receipt;
         
	      passthrough = null;
      }

      public ValidateInAppPurchaseRequest(string receipt, string passthrough)
      {
         this.receipt      = receipt;
       
         this.passthrough  = passthrough;
      }

      public string receipt     { get; set;}
      
      public override string ToString()
      {
         string retVal = "ValidateInAppPurchaseRequest: \n"
                       + "  receipt: "        + receipt     + "\n"
                       + "  passthrough: "    + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ValidateInAppPurchaseResponse
   *
   * */
   public class ValidateInAppPurchaseResponse : AbstractGluonResponseMessage
   {
      public ValidateInAppPurchaseResponse()
      {
      }

      /// <summary>
      /// Defaults to false until assigned, so an unfilled response reads as not valid.
      /// </summary>
      public bool         valid          { get; set;}
      public string       productId      { get; set;}   
      public PlayerInfo   playerInfo     { get; set;}

      public override string ToString()
      {
         // The text lists playerInfo before productId, which is not the order in which the
         // properties are declared.
         string retVal = "ValidateInAppPurchaseResponse: \n"
                       + "  valid: "          + valid      + "\n"
                       + "  playerInfo: \n"   + playerInfo + "\n"
                       + "  productId: "      + productId  + "\n"
                       + "  "                 + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ConsumeInAppPurchaseRequest
   *
   * */
   public class ConsumeInAppPurchaseRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Carries the receipt string to consume, stored unchanged, with passthrough left null.
      /// </summary>
      public ConsumeInAppPurchaseRequest(string receipt)
      {
         this.receipt = receipt;
         
	      passthrough = null;
      }

      public ConsumeInAppPurchaseRequest(string receipt, string passthrough)
      {
         this.receipt      = receipt;
       
         this.passthrough  = passthrough;
      }

      public string receipt     { get; set;}

      public override string ToString()
      {
         string retVal = "ConsumeInAppPurchaseRequest: \n"
                       + "  receipt: "        + receipt      + "\n"
                       + "  passthrough: "    + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ConsumeInAppPurchaseResponse
   *
   * */
   public class ConsumeInAppPurchaseResponse : AbstractGluonResponseMessage
   {
      public ConsumeInAppPurchaseResponse()
      {
      }

      /// <summary>
      /// consumed defaults to false and whenConsumed defaults to DateTime.MinValue until assigned.
      /// An unfilled response therefore prints as not consumed with the minimum date.
      /// </summary>
      public bool         consumed       { get; set;}
      public DateTime     whenConsumed   { get; set;}         
      public PlayerInfo   playerInfo     { get; set;}
      public string       productId      { get; set;}   

      public override string ToString()
      {
         string retVal = "ConsumeInAppPurchaseResponse: \n"
                       + "  consumed: "       + consumed      + "\n"
                       + "  whenConsumed: "   + whenConsumed  + "\n"
                       + "  playerInfo: \n"   + playerInfo    + "\n"
                       + "  productId: "      + productId     + "\n"
                       + "  "                 + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ChangeNickNameRequest
   *
   * */
   public class ChangeNickNameRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the current and proposed names as given. Nothing here compares them or rejects
      /// equal or empty values.
      /// </summary>
      public ChangeNickNameRequest(string currentName, string proposedName)
      {
         this.currentName  = currentName;
         this.proposedName = proposedName;
         
	      passthrough = null;
      }

      public ChangeNickNameRequest(string currentName, string proposedName, string passthrough)
      {
         this.currentName  = currentName;
         this.proposedName = proposedName;
       
         this.passthrough  = passthrough;
      }

      public string currentName     { get; set;}
      public string proposedName    { get; set;}
      
      public override string ToString()
      {
         string retVal = "ChangeNickNameRequest: \n"
                       + "  currentName: "    + currentName     + "\n"
                       + "  proposedName: "   + proposedName    + "\n"
                       + "  passthrough: "    + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * ChangeNickNameResponse
   *
   * */
   public class ChangeNickNameResponse : AbstractGluonResponseMessage
   {
      public ChangeNickNameResponse()
      {
      }

      /// <summary>
      /// A list of alternative names that stays null unless the response fills it. ToString handles
      /// that case.
      /// </summary>
      public List<string>     suggestedNames       { get; set;}

      /// <summary>
      /// Names are joined with two trailing spaces each, so ["a","b"] prints "a  b  ". A null list
      /// prints an empty value before the status line.
      /// </summary>
      public override string ToString()
      {
         string suggestedString = string.Empty;
         if (null != suggestedNames)
         {
            foreach (string sugName in suggestedNames)
            {
               suggestedString += sugName + "  ";
            }
         }
         string retVal = "ChangeNickNameResponse: \n"
                       + "  suggestedNames: "  + suggestedString + "\n"
                       + "  "                  + StatusToString();
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SearchForPlayersRequest
   *
   * */
   public class SearchForPlayersRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the credential type, the identifier list reference and the result limit as given.
      /// maxPlayersToReturn is not checked here for zero or negative values.
      /// </summary>
      public SearchForPlayersRequest(PlayerCredentialType playerCredentialType, List<string> identifiers, int maxPlayersToReturn)
      {
         this.playerCredentialType  = playerCredentialType;
         this.identifiers           = identifiers;
         this.maxPlayersToReturn    = maxPlayersToReturn;
         
	      passthrough = null;
      }

      public SearchForPlayersRequest(PlayerCredentialType playerCredentialType, List<string> identifiers, int maxPlayersToReturn, string passthrough)
      {
         this.playerCredentialType  = playerCredentialType;
         this.identifiers           = identifiers;
         this.maxPlayersToReturn    = maxPlayersToReturn;
       
         this.passthrough           = passthrough;
      }

      public PlayerCredentialType     playerCredentialType  { get; set;}
      public List<string>             identifiers           { get; set;}
      public int                      maxPlayersToReturn    { get; set;}
      
      /// <summary>
      /// Identifiers are joined with two trailing spaces on one line. A null list leaves the value
      /// empty.
      /// </summary>
      public override string ToString()
      {
         string parString = string.Empty;
         if (null != identifiers)
         {
            foreach (string par in identifiers)
            {
               parString += par + "  ";
            }
         }

         string retVal = "SearchForPlayersRequest: \n"
                       + "  playerCredentialType: "     + playerCredentialType     + "\n"
                       + "  identifiers: "              + parString                + "\n"
                       + "  maxPlayersToReturn: "       + maxPlayersToReturn       + "\n"
                       + "  passthrough: "              + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * SearchForPlayersResponse
   *
   * */
   public class SearchForPlayersResponse : AbstractGluonResponseMessage
   {
      public SearchForPlayersResponse()
      {
      }

      /// <summary>
      /// A list of DetailedPlayerInfo entries, each printed on its own line by ToString. It stays
      /// null if the response is not filled.
      /// </summary>
      public List<DetailedPlayerInfo> players 
      { 
         get; 
         set;
      }   

      /// <summary>
      /// Each player is followed by a newline, and an extra newline comes before the status. One
      /// player d1 gives "  players:\nd1\n\n" and then the status.
      /// </summary>
      public override string ToString()
      {
         string dpiString = string.Empty;
         if (null != players)
         {
            foreach (DetailedPlayerInfo dpi in players)
            {
               dpiString += dpi + "\n";
            }
         }
         string retVal = "SearchForPlayersResponse: \n"
                         + "  players:\n"     + dpiString + "\n"
                         + "  "                + StatusToString();
         return retVal;
      }
   }
   /***********************************************/
  
  /*
   * GetPlayersOnlineRequest
   *
   * */
   public class GetPlayersOnlineRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Keeps the caller's list of player ids, with passthrough left null. The list is not copied.
      /// </summary>
      public GetPlayersOnlineRequest(List<string> playerIds)
      {
         this.playerIds = playerIds;
         passthrough = null;
      }

      public GetPlayersOnlineRequest(List<string> playerIds, string passthrough)
      {
         this.playerIds    = playerIds;
         this.passthrough  = passthrough; 
      }

      public List<string> playerIds { get; set;}

      /// <summary>
      /// Joins ids with two trailing spaces, so ["p1","p2"] prints "p1  p2  ". A null list prints
      /// nothing after the label.
      /// </summary>
      public override string ToString()
      {
         string idsString = string.Empty;
         if (playerIds != null)
         {
            foreach (string id in playerIds)
            {
               idsString += id + "  ";
            }
         }
         string retVal = "GetPlayersOnlineRequest: \n"
                       + "  playerIds: "          + idsString          + "\n"
                       + "  passthrough: "        + passthrough;
         return retVal;
      }
   }
   /***********************************************/

   /*
   * GetPlayersOnlineResponse
   *
   * */
   public class GetPlayersOnlineResponse : AbstractGluonResponseMessage
   {
      public GetPlayersOnlineResponse()
      {
      }

      /// <summary>
      /// A list of PlayerInfo entries, printed one per line by ToString. It stays null until
      /// filled.
      /// </summary>
      public List<PlayerInfo> players 
      { 
         get; 
         set;
      }   
      
      public override string ToString()
      {
         string playerString = string.Empty;
         if (players != null)
         {
            foreach (PlayerInfo pi in players)
            {
               playerString += pi + "\n";
            }
         }
         string retVal = "GetPlayersOnlineResponse: \n"
                       + "  players:\n"       + playerString
                       + "\n  " + StatusToString();
                  
         return retVal;
      }
   }
   /***********************************************/
   
  /*
   * RegisterPushNotificationTokenRequest
   *
   * */
   public class RegisterPushNotificationTokenRequest : AbstractGluonMessage
   {
      /// <summary>
      /// Stores the device identifier, the push token and the tag list reference as given, with
      /// passthrough left null.
      /// </summary>
      public RegisterPushNotificationTokenRequest(string deviceUDID, string pushNotificationDeviceToken, List<string> tags)
      {
         this.deviceUDID                   = deviceUDID;
         this.pushNotificationDeviceToken  = pushNotificationDeviceToken;
         this.tags                         = tags;
         passthrough                       = null;
      }

      public RegisterPushNotificationTokenRequest(string deviceUDID, string pushNotificationDeviceToken, List<string> tags, string passthrough)
      {
         this.deviceUDID                   = deviceUDID;
         this.pushNotificationDeviceToken  = pushNotificationDeviceToken;
         this.tags                         = tags;  
         this.passthrough                  = passthrough;
      }

      public string       deviceUDID                  { get; set;}
      public string       pushNotificationDeviceToken { get; set;}
      public List<string> tags                        { get; set;}

      /// <summary>
      /// retVal first collects the joined tags and is then overwritten with the full text that
      /// embeds that collected value. The tags must be built before the reassignment. Tags
      /// ["a","b"] appear as "  tags: a  b  \n".
      /// </summary>
      public override string ToString()
      {
         string retVal = string.Empty;
         if (tags != null)
         {
            foreach (string tag in tags)
            {
               retVal += tag + "  ";
            }
         }
        
         retVal = "RegisterPushNotificationTokenRequest: \n"
                + "  deviceUDID: "                    + deviceUDID                   + "\n"
                + "  pushNotificationDeviceToken: "   + pushNotificationDeviceToken  + "\n"
                + "  tags: "                          + retVal                       + "\n"
                + "  passthrough: "                   + passthrough;
         return retVal;
      }
   }
   /***********************************************/

  /*
   * RegisterPushNotificationTokenResponse
   *
   * */
   public class RegisterPushNotificationTokenResponse : AbstractGluonResponseMessage
   {
      public RegisterPushNotificationTokenResponse()
      {
      }

      public override string ToString()
      {
         // Puts the header and the status on two lines, with the status indented, because this
         // response has no other fields.
         string retVal = "RegisterPushNotificationTokenResponse: \n  " + StatusToString();
         return retVal;
      }
   }
   /***********************************************/
}
