namespace zenmetor.Gluon {
    public class ClaimQueuedItemsCommitRequest : AbstractGluonMessage { }
}
