namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetAttributesForPlayersRequest : AbstractGluonMessage {

        public GetAttributesForPlayersRequest(List<string> playerIds, List<string> attributeNames) {
            this.playerIds = playerIds;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetAttributesForPlayersRequest(List<string> playerIds, List<string> attributeNames, string passthrough) {
            this.playerIds = playerIds;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public List<string> playerIds { get; set; }
        public List<string> attributeNames { get; set; }
    }
}
