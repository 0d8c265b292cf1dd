public static class ActionNodeExtensions
{
	public static T ConvertToComponent<T>(this IActionNode node) where T : class
	{
		return TreeUtils.ConvertToComponent<T>(node);
	}
}
