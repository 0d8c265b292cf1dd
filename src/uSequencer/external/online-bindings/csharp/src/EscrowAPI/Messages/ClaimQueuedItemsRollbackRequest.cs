namespace zenmetor.Gluon {
    public class ClaimQueuedItemsRollbackRequest : AbstractGluonMessage { }
}
