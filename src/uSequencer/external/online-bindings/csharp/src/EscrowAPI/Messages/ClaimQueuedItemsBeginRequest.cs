namespace zenmetor.Gluon {
    public class ClaimQueuedItemsBeginRequest : AbstractGluonMessage { }
}
