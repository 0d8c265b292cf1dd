namespace zenmetor.Gluon
{
	/** The state of a wallet receipt (CreateWalletReceiptRequest). */
	public enum ReceiptState
	{
		PENDING,
		VALID,
		INVALID,
		CONSUMED
	}
}
