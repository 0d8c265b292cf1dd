namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class ClaimQueuedItemsBeginRequest : AbstractGluonMessage {

        public ClaimQueuedItemsBeginRequest(EscrowAccount account, List<string> itemIds) {
            this.account = account;
            this.itemIds = itemIds;
            this.passthrough = null;
        }

        public ClaimQueuedItemsBeginRequest(EscrowAccount account, List<string> itemIds, string passthrough) {
            this.account = account;
            this.itemIds = itemIds;
            this.passthrough = passthrough;
        }

        public EscrowAccount account { get; set; }
        public List<string> itemIds { get; set; }
    }
}
