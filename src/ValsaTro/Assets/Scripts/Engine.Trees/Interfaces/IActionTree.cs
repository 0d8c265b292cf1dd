using System;

public interface IActionTree
{
	bool IsActive { get; }
	void Launch();
	void Process();
	void UseExternals();
	void Terminate();
	void SetVisible(bool visible);
	void TraverseNodes(Action<IActionNode> anodeFunc);
	void TraverseConditions(Action<IActionCondition> condFunc);
	ITreeNode GetRootNode();
	void SetRootNode(ITreeNode rootNode);
}
