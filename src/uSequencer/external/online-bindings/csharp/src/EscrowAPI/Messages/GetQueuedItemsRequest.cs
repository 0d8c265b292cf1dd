namespace zenmetor.Gluon {

    public class GetQueuedItemsRequest : AbstractGluonMessage {

        public GetQueuedItemsRequest(EscrowAccount account) {
            this.account = account;
            this.passthrough = null;
        }

        public GetQueuedItemsRequest(EscrowAccount account, string passthrough) {
            this.account = account;
            this.passthrough = passthrough;
        }

        public EscrowAccount account { get; set; }
    }
}
