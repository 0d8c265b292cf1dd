/*
 * Carries the fields of an iOS push notification: a literal message, localization keys for the
 * view button and the message, the arguments for that message key, and a launch image name.
 * ToString dumps them as indented lines.
 */
namespace zenmetor.Gluon {
    using UnityEngine;


    public class IOSNotification {

        public IOSNotification(string message, string localizedViewButtonKey, string localizedMessageKey, string[] localizedMessageKeyArgs, string launchImage) {
            this.message = message;
            this.localizedViewButtonKey = localizedViewButtonKey;
            this.localizedMessageKey = localizedMessageKey;
            this.localizedMessageKeyArgs = localizedMessageKeyArgs;
            this.launchImage = launchImage;
        }
        public IOSNotification() {}

        public string message {
            get; set;
        }
        public string localizedViewButtonKey {
            get; set;
        }
        public string localizedMessageKey {
            get; set;
        }
        public string[] localizedMessageKeyArgs {
            get; set;
        }
        public string launchImage {
            get; set;
        }

        public override string ToString() {
            // An array concatenated into a string prints its type name rather than its elements,
            // so the args line shows System.String[], or nothing when null.
            string toReturn =
                "    message: " + message + "\n" +
                "    localizedViewButtonKey: " + localizedViewButtonKey + "\n" +
                "    localizedMessageKey: " + localizedMessageKey + "\n" +
                "    localizedMessageKeyArgs: " + localizedMessageKeyArgs + "\n" +
                "    launchImage: " + launchImage;
            return toReturn;
        }
    }
}
