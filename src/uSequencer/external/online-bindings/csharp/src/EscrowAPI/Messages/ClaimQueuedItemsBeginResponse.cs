namespace zenmetor.Gluon {
    public class ClaimQueuedItemsBeginResponse : AbstractGluonResponseMessage { }
}
