namespace zenmetor.Gluon {
    public class AddQueuedItemsRequest : AbstractGluonMessage { }
}
