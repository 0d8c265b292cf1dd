namespace zenmetor.Gluon {
    public class RemovePlayerFromGroupResponse : AbstractGluonResponseMessage { }
}
