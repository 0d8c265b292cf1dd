/*
 * Tutorial step that opens the given map view; from another scene it stores the view and loads
 * "maps" so the view opens on start.
 */
using UnityEngine;

public class TNode_RunShop : TNode_Base
{
	public MapFlowScript.TypeView view = MapFlowScript.TypeView.Items;

	public new static string GetName()
	{
		return "Tutorial Run Shop";
	}

	public override void Activate()
	{
		base.Activate();
		if (UnityEngine.Application.loadedLevelName != "maps")
		{
			MapFlowScript.SetViewToGoOnStart(this.view);
			Loading.LoadScene("maps");
		}
		else
		{
			MapFlowScript.GoToView(this.view);
		}
	}
}
