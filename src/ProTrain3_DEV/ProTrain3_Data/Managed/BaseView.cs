/*
 * Base view whose EnableView hook does nothing until a subclass overrides it.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{
	public BaseView()
	{
	}

	public virtual void EnableView(bool enable, MapFlowScript.TypeView type, object param)
	{
	}
}
