/*
 * Error codes for DLC operations, from None through network, disk and Unity failures.
 */
namespace DynamicContent
{
	public enum DLCError
	{
		None,
		NetworkIsNotReachable,
		NetworkError,
		NoContentOnServer,
		NoFreeSpaceOnDisk,
		UnityError,
		UnknownError,
		ResultIsNull
	}
}
