namespace zenmetor.Gluon {

    public class RemovePlayerFromGroupResponse : AbstractGluonResponseMessage {

        public RemovePlayerFromGroupResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string playerId { get; set; }
    }
}
