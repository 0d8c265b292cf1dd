namespace zenmetor.Gluon {
    public class SearchForGroupsResponse : AbstractGluonResponseMessage { }
}
