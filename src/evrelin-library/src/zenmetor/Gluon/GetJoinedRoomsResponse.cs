/*
 * Reply carrying a list of room names and the inherited status.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
  public class GetJoinedRoomsResponse : AbstractGluonResponseMessage {

    public GetJoinedRoomsResponse() : base() { }
    public List<string> rooms { get; set; }

    public override string ToString() {
      // Each room is followed by one space, so ["a", "b"] prints as "a b "; a null list prints
      // nothing after the label.
      string temp = string.Empty;
      if (rooms != null) {
        foreach (string room in rooms) {
          temp = temp + room + " ";
        }
      }
      return "GetJoinedRoomsResponse: \n" +
        "  rooms: " + temp + "\n" +
        "  " + StatusToString();
    }
  }

}
