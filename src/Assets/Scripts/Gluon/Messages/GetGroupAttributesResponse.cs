namespace zenmetor.Gluon {

    public class GetGroupAttributesResponse : AbstractGluonResponseMessage {

        public GetGroupAttributesResponse() { }

        public GroupAttributes groupAttributes { get; set; }
    }
}
