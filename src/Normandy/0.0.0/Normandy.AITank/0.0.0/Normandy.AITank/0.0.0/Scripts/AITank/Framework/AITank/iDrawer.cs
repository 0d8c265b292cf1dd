/*
 * Declares one parameterless Draw method, with no inputs and no result.
 */
namespace Normandy.AITank
{
	public interface IDrawer
	{
		void Draw ();
	}
}
