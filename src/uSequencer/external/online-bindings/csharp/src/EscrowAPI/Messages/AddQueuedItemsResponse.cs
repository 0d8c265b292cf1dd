namespace zenmetor.Gluon {
    public class AddQueuedItemsResponse : AbstractGluonResponseMessage { }
}
