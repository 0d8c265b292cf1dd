/// <summary>
/// Condition that passes as soon as any spawn object of the linked spawner reports an unspecified
/// dead special target. It fails while the base check fails, the node is destroyed, or the node
/// isn't a base spawner.
/// </summary>
public class Cond_UnspecifiedDeadSpecialTarget : Cond_Base <IActionNode>
{
	public UnityEngine.MonoBehaviour _nodeSpawner;
	
	public static string GetName()
	{
		return "Unspecified Dead Special Target";
	}
	
	public override void Init(IActionNode node)
	{
		_nodeSpawner = node as UnityEngine.MonoBehaviour;
	}
	
	public override IActionNode GetNode()
	{
		return _nodeSpawner as IActionNode;
	}
	
	public override bool Check ()
	{
		if(!base.Check())
			return false;
		
		// spawner might be destroyed
		if(_nodeSpawner == null)
		    return false;
		
		// compatible type?
		ANode_BaseSpawner spawner = _nodeSpawner as ANode_BaseSpawner;
		if(spawner == null)
		    return false;

		foreach (AISpawnObject so in spawner.GetSpawnObjects())
			if(so.UnspecifiedDeadSpecialTarget)
		        return true;
		
		return false;
	}
}
