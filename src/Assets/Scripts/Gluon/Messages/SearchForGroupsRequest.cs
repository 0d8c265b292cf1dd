namespace zenmetor.Gluon {
    public class SearchForGroupsRequest : AbstractGluonMessage { }
}
