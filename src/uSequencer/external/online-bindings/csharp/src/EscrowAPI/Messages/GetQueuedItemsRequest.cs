namespace zenmetor.Gluon {
    public class GetQueuedItemsRequest : AbstractGluonMessage { }
}
