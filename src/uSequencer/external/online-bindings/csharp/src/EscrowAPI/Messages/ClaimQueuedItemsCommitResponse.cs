namespace zenmetor.Gluon {
    public class ClaimQueuedItemsCommitResponse : AbstractGluonResponseMessage { }
}
