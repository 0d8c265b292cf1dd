/*
 * Request with no fields beyond the inherited passthrough, which the parameterless constructor
 * leaves null. ToString prints only that value.
 */
namespace zenmetor.Gluon {
  public class GetJoinedRoomsRequest : AbstractGluonMessage {

    public GetJoinedRoomsRequest() : base() {
      this.passthrough = null;
    }

    public GetJoinedRoomsRequest(string passthrough) : base() {
      this.passthrough = passthrough;
    }

    public override string ToString() {
      return "GetJoinedRoomsRequest: \n" +
        "  passthrough: " + passthrough;
    }
  }

}
