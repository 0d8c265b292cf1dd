/*
 * Abstract root for messages, holding only a settable passthrough string that is stored but never
 * read here.
 */
namespace zenmetor.Gluon
{
    public abstract class AbstractGluonMessage
    {
        public string passthrough { get; set; }
    }
}
