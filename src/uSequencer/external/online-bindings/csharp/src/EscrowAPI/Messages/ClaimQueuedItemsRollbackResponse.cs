namespace zenmetor.Gluon {
    public class ClaimQueuedItemsRollbackResponse : AbstractGluonResponseMessage { }
}
