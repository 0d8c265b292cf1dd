namespace zenmetor.Gluon
{
	public class GroupSummary : GroupDescriptor
	{
		public GroupSummary(string groupName, string groupType, PlayerInfo owner, bool isGroupOpen, string status, int currentMemberCount)
			: base(groupName, groupType)
		{
			this.owner = owner;
			this.isGroupOpen = isGroupOpen;
			this.status = status;
			this.currentMemberCount = currentMemberCount;
		}

		public GroupSummary() : base() {}

		public PlayerInfo owner { get; set; }
		public bool isGroupOpen { get; set; }
		public string status { get; set; }
		public int currentMemberCount { get; set; }

		public override string ToString()
		{
			return base.ToString() + "\n    owner: \n" + owner + "\n    isGroupOpen: " + isGroupOpen + "\n    status: " + status + "\n    currentMemberCount: " + currentMemberCount;
		}
	}
}
