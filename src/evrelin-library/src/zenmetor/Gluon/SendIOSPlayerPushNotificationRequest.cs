namespace zenmetor.Gluon {
    public class SendIOSPlayerPushNotificationRequest : AbstractGluonMessage { }
}
