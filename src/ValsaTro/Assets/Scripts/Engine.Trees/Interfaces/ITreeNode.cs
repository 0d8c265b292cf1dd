/*
 * Tree node state: traversed, active and fake-active flags, a notification count adjusted by a
 * difference, real and fake notifications, termination, and access to its action node and child
 * edges.
 */
using System.Collections.Generic;

public interface ITreeNode
{
	bool WasTraversed();
	void SetTraversed(bool value);
	bool IsFakeActive();
	void SetFakeActive(bool value);
	bool IsActive();
	void SetActive(bool value);
	void Terminate();
	void ChangeLeftNotifies(int diff);
	void Notify();
	void FakeNotify();
	void CopyContext();
	IActionNode GetActionNode();
	List<ITreeEdge> GetChildEdges();
}
