/// <summary>
/// Tree edge that copies context, checks its condition for real or as a fake, and exposes its
/// target.
/// </summary>
public interface ITreeEdge
{
	void CopyContext();
	void CheckCondition();
	void FakeCheckCondition();
	void ResetNotifiedTarget();
	IActionCondition GetTargetNodeCondition();
	ITreeNode GetTargetNode();
}
