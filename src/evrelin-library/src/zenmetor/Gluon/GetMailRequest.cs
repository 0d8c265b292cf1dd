/*
 * Request for one page of inbox mail, giving a page number, a page size, an unread-only flag and
 * an optional tag filter. The four overloads cover each mix of tags and passthrough, leaving any
 * omitted one null.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
  public class GetMailRequest : AbstractGluonMessage {

    /// <summary>
    /// Page and size are stored unchecked, so zero or negative values pass straight into the
    /// request.
    /// </summary>
    public GetMailRequest(int page, int size, bool unreadMessagesOnly) : base() {
      this.page = page;
      this.size = size;
      this.unreadMessagesOnly = unreadMessagesOnly;
      this.tags = null;
      this.passthrough = null;
    }

    public GetMailRequest(int page, int size, bool unreadMessagesOnly, string passthrough) : base() {
      this.page = page;
      this.size = size;
      this.unreadMessagesOnly = unreadMessagesOnly;
      this.tags = null;
      this.passthrough = passthrough;
    }

    public GetMailRequest(int page, int size, bool unreadMessagesOnly, List<string> tags) : base() {
      this.page = page;
      this.size = size;
      this.unreadMessagesOnly = unreadMessagesOnly;
      this.tags = tags;
      this.passthrough = null;
    }

    public GetMailRequest(int page, int size, bool unreadMessagesOnly, List<string> tags, string passthrough) : base() {
      this.page = page;
      this.size = size;
      this.unreadMessagesOnly = unreadMessagesOnly;
      this.tags = tags;
      this.passthrough = passthrough;
    }

    public int page { get; set; }
    public int size { get; set; }
    public bool unreadMessagesOnly { get; set; }
    /// <summary>
    /// Null means no tag list was given. ToString prints null and an empty list the same way, as
    /// nothing after the label.
    /// </summary>
    public List<string> tags { get; set; }

    public override string ToString() {
      // Each tag is followed by one space, e.g. ["x", "y"] prints "x y ".
      string temp = string.Empty;
      if (tags != null) {
        foreach (string tag in tags) {
          temp = temp + tag + " ";
        }
      }
      return "GetMailRequest: \n" +
        "  page: " + page + "\n" +
        "  size: " + size + "\n" +
        "  unreadMessagesOnly: " + unreadMessagesOnly + "\n" +
        "  tags: " + temp + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
