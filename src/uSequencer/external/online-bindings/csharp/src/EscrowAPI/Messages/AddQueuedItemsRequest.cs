namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class AddQueuedItemsRequest : AbstractGluonMessage {

        public AddQueuedItemsRequest(EscrowAccount account, List<EscrowItem> items) {
            this.account = account;
            this.items = items;
            this.passthrough = null;
        }

        public AddQueuedItemsRequest(EscrowAccount account, List<EscrowItem> items, string passthrough) {
            this.account = account;
            this.items = items;
            this.passthrough = passthrough;
        }

        public EscrowAccount account { get; set; }
        public List<EscrowItem> items { get; set; }
    }
}
