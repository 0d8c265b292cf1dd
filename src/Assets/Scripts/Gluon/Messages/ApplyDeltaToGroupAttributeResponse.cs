namespace zenmetor.Gluon {
    public class ApplyDeltaToGroupAttributeResponse : AbstractGluonResponseMessage { }
}
