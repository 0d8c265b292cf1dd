public interface IActionCondition<T> where T : IActionNode
{
	void Init(T node);
	T GetNode();
}
