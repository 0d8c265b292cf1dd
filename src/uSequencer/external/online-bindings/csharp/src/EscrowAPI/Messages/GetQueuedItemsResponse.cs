namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetQueuedItemsResponse : AbstractGluonResponseMessage {

        public GetQueuedItemsResponse() { }

        public EscrowAccount account { get; set; }
        public List<EscrowItem> items { get; set; }
    }
}
