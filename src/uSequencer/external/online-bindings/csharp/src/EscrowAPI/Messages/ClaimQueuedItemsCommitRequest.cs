namespace zenmetor.Gluon {

    public class ClaimQueuedItemsCommitRequest : AbstractGluonMessage {

        public ClaimQueuedItemsCommitRequest(string claimId) {
            this.claimId = claimId;
            this.passthrough = null;
        }

        public ClaimQueuedItemsCommitRequest(string claimId, string passthrough) {
            this.claimId = claimId;
            this.passthrough = passthrough;
        }

        public string claimId { get; set; }
    }
}
