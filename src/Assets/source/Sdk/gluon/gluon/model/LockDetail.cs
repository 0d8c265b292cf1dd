using System;
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	/** A player who holds a lock on my attributes (GetPlayersWhoLockedMeResponse), since when, and which. */
	public class LockDetail
	{
		public LockDetail(PlayerInfo lockedBy, DateTime lockDate, List<PlayerAttribute> attributes)
		{
			this.lockedBy = lockedBy;
			this.lockDate = lockDate;
			this.attributes = attributes;
		}

		public LockDetail() {}

		public PlayerInfo lockedBy { get; set; }
		public DateTime lockDate { get; set; }
		public List<PlayerAttribute> attributes { get; set; }

		public override string ToString()
		{
			return "    lockedBy: \n" + lockedBy + "\n    lockDate: " + lockDate;
		}
	}
}
