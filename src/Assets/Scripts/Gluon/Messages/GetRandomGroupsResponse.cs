namespace zenmetor.Gluon {
    public class GetRandomGroupsResponse : AbstractGluonResponseMessage { }
}
