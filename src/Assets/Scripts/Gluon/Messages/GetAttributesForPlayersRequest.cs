namespace zenmetor.Gluon {
    public class GetAttributesForPlayersRequest : AbstractGluonMessage { }
}
