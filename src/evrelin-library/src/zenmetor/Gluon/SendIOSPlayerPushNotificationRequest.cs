namespace zenmetor.Gluon {

    public class SendIOSPlayerPushNotificationRequest : AbstractGluonMessage {

        public SendIOSPlayerPushNotificationRequest(string playerId, IOSNotification notification) {
            this.playerId = playerId;
            this.notification = notification;
            this.passthrough = null;
        }

        public SendIOSPlayerPushNotificationRequest(string playerId, IOSNotification notification, string passthrough) {
            this.playerId = playerId;
            this.notification = notification;
            this.passthrough = passthrough;
        }

        public string playerId { get; set; }
        public IOSNotification notification { get; set; }
    }
}
