/*
 * Passes whenever the linked player node has no active cutscene, which includes before its first
 * Activate and after an empty sequence list.
 */
using WellFired;

public class Cond_uSequencerCutsceneComplete : Cond_Base <ANode_uSequencerPlayer>
{
	public ANode_uSequencerPlayer _node;
	
	public static string GetName()
	{
		return "Waiter for the uSequence cutscene";
	}
	
	public override void Init(ANode_uSequencerPlayer node)
	{
		_node = node;
	}
	
	public override ANode_uSequencerPlayer GetNode()
	{
		return _node;
	}
	
	public override bool Check()
	{
		if(_node == null)
		    return false;
	
		return !_node.CutsceneIsActive;
	}
}
