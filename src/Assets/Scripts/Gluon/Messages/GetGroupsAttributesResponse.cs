namespace zenmetor.Gluon {
    public class GetGroupsAttributesResponse : AbstractGluonResponseMessage { }
}
