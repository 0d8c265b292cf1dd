// Why a download could not be made (the message the NUI shows).
public enum NetworkToastType
{
	INFO_CONTENT_DOWNLOAD_NO_CONNECTION,
	INFO_CONTENT_DOWNLOAD_FAILED
}
