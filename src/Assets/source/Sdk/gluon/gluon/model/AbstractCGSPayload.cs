/*
 * Empty abstract base that ties payload types to the IJsonSerializable interface and adds no
 * members of its own.
 */
namespace zenmetor.Gluon
{
	public abstract class AbstractCGSPayload : IJsonSerializable {
	}
}
