namespace zenmetor.Gluon {
    public class GetRandomGroupsRequest : AbstractGluonMessage { }
}
