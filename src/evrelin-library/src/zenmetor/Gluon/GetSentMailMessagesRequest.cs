/*
 * Request for a page of sent mail, given by page number and size, with an optional tag filter and
 * passthrough. The four constructors match each combination and leave the absent pieces null.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
  public class GetSentMailMessagesRequest : AbstractGluonMessage {

    /// <summary>
    /// Page and size are stored without any range or sign check.
    /// </summary>
    public GetSentMailMessagesRequest(int page, int size) : base() {
      this.page = page;
      this.size = size;
      this.tags = null;
      this.passthrough = null;
    }

    public GetSentMailMessagesRequest(int page, int size, string passthrough) : base() {
      this.page = page;
      this.size = size;
      this.tags = null;
      this.passthrough = passthrough;
    }

    public GetSentMailMessagesRequest(int page, int size, List<string> tags) : base() {
      this.page = page;
      this.size = size;
      this.tags = tags;
      this.passthrough = null;
    }

    public GetSentMailMessagesRequest(int page, int size, List<string> tags, string passthrough) : base() {
      this.page = page;
      this.size = size;
      this.tags = tags;
      this.passthrough = passthrough;
    }

    public int page { get; set; }
    public int size { get; set; }
    public List<string> tags { get; set; }

    public override string ToString() {
      // Each tag is followed by a space, so ["a"] gives "a "; a null list prints an empty tags
      // line.
      string temp = string.Empty;
      if (tags != null) {
        foreach (string tag in tags) {
          temp = temp + tag + " ";
        }
      }
      return "GetSentMailMessagesRequest: \n" +
        "  page: " + page + "\n" +
        "  size: " + size + "\n" +
        "  tags: " + temp + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
