public interface IActionNode
{
	void Activate();
	void FakeActivate();
	bool IsFakeActivated();
	void Process();
	void Terminate();
	void UseExternals();
	void SetVisible(bool visible);
	void CopyContext();
}
