/*
 * Request for inbox counts with no fields of its own beyond the inherited passthrough, which the
 * parameterless constructor leaves null.
 */
namespace zenmetor.Gluon {
  public class GetInboxStatusRequest : AbstractGluonMessage {

    public GetInboxStatusRequest(string passthrough) : base() {
      this.passthrough = passthrough;
    }

    public GetInboxStatusRequest() : base() {
      this.passthrough = null;
    }

    public override string ToString() {
      return "GetInboxStatusRequest: \n" +
        "  passthrough: " + passthrough;
    }
  }

}
