namespace zenmetor.Gluon {

    public class ClaimQueuedItemsCommitResponse : AbstractGluonResponseMessage {

        public ClaimQueuedItemsCommitResponse() { }

        public string claimId { get; set; }
    }
}
