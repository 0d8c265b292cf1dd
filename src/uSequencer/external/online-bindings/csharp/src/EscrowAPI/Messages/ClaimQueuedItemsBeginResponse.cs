namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class ClaimQueuedItemsBeginResponse : AbstractGluonResponseMessage {

        public ClaimQueuedItemsBeginResponse() { }

        public string claimId { get; set; }
        public List<EscrowItem> items { get; set; }
    }
}
