namespace zenmetor.Gluon {
    public class ApplyDeltaToGroupAttributeRequest : AbstractGluonMessage { }
}
