namespace zenmetor.Gluon {

    public class GetAllGroupAttributesResponse : AbstractGluonResponseMessage {

        public GetAllGroupAttributesResponse() { }

        public GroupAttributes groupAttributes { get; set; }
    }
}
