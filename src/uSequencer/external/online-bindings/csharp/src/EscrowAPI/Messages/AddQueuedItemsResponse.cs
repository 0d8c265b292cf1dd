namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class AddQueuedItemsResponse : AbstractGluonResponseMessage {

        public AddQueuedItemsResponse() { }

        public EscrowAccount account { get; set; }
        public List<string> itemIds { get; set; }
    }
}
