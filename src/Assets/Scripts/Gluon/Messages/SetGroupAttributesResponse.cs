namespace zenmetor.Gluon {
    public class SetGroupAttributesResponse : AbstractGluonResponseMessage { }
}
