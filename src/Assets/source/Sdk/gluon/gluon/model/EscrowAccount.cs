/*
 * Identifies an escrow account by an owner kind, player or group, and an owner id.
 */
namespace zenmetor.Gluon
{
	public class EscrowAccount
	{
	    public enum EscrowOwnerType{
	        PLAYER,
	        GROUP
	    }

	    public EscrowAccount(EscrowOwnerType ownerType, string ownerId)
	    {
	        this.ownerType = ownerType;
	        this.ownerId = ownerId;
	    }

	    /// <summary>
	    /// Leaves ownerType at PLAYER, the enum's zero value, and ownerId null.
	    /// </summary>
	    public EscrowAccount() {}

	    public EscrowOwnerType ownerType { get; set; }

	    public string ownerId { get; set; }

	    public override string ToString()
	    {
	    	string output = @"    ownerType: " + ownerType
	                        + @"
    ownerId: " + ownerId;
	        return output;
	    }
	}
}
