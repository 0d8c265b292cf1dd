public interface IActionCondition
{
	void FirstCheck();
	bool Check();
	void Terminate();
	void UseExternals();
	void SetVisible(bool visible);
}
