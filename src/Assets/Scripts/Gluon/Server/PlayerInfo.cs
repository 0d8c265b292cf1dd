/*
 * Extends PlayerInfo with a list of external credentials, each pairing a credential type with the
 * account id on that service, and defines player equality by playerId alone. ToString appends the
 * credentials, indented one level deeper, after the base dump.
 */
namespace zenmetor.Gluon {
    using System;
    using System.Collections.Generic;

    using UnityEngine;


    public class DetailedPlayerInfo : PlayerInfo {
        public DetailedPlayerInfo() : base() {}

        public List<ExternalCredential> credentials {
            get; set;
        }

        /// <summary>
        /// Another DetailedPlayerInfo matches on playerId. Any other object matches when its
        /// ToString equals playerId, so a plain id string compares equal.
        /// </summary>
        public override bool Equals(object o) {
            if (o is DetailedPlayerInfo) {
                return this.playerId.Equals(((DetailedPlayerInfo)o).playerId);
            }
            return this.playerId.Equals(o.ToString());
        }

        public override int GetHashCode() {
            // A constant hash stays consistent with Equals, which looks only at playerId.
            return 0;
        }

        public override string ToString() {
            string credentialsStr = string.Empty;
            if (credentials != null) {
                foreach (ExternalCredential credential in credentials) {
                    credentialsStr += credential + "\n";
                }
            }
            string toReturn = base.ToString() + "\n" +
                "    credentials:\n" + credentialsStr;
            return toReturn;
        }
    }

    public class ExternalCredential {

        public ExternalCredential() {}

        public PlayerCredentialType credentialType {
            get; set;
        }
        // this is the actual ID of the account on the external service given by credentialType
        public string credentialId {
            get; set;
        }

        public override string ToString() {
            string toReturn =
                "      credentialType: " + credentialType + "\n" +
                "      credentialId: " + credentialId;
            return toReturn;
        }
    }
}
