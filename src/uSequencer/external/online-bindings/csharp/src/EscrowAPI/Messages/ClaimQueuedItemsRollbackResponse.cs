namespace zenmetor.Gluon {

    public class ClaimQueuedItemsRollbackResponse : AbstractGluonResponseMessage {

        public ClaimQueuedItemsRollbackResponse() { }

        public string claimId { get; set; }
    }
}
