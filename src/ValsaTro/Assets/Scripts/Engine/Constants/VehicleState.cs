/// <summary>
/// Vehicle states, with Work_State fixed at 0 and the rest following in order.
/// </summary>
public enum VehicleState
{
	Work_State = 0, Park_State, Dead_State, Escaped_State, 

	NeedReload_State, 
}
