namespace zenmetor.Gluon {

    public class ClaimQueuedItemsRollbackRequest : AbstractGluonMessage {

        public ClaimQueuedItemsRollbackRequest(string claimId) {
            this.claimId = claimId;
            this.passthrough = null;
        }

        public ClaimQueuedItemsRollbackRequest(string claimId, string passthrough) {
            this.claimId = claimId;
            this.passthrough = passthrough;
        }

        public string claimId { get; set; }
    }
}
