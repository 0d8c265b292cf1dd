namespace zenmetor.Gluon {
    public class GetQueuedItemsResponse : AbstractGluonResponseMessage { }
}
