// A screen that shows the energy and hides it when the energy is turned off.
public interface IEnergyHolder
{
	void TurnOffEnergy();
}
