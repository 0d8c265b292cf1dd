namespace zenmetor.Gluon {
    public class RemovePlayerFromGroupRequest : AbstractGluonMessage { }
}
