/*
 * Tutorial step that turns dragging off on the first HomeMapCamera found, or on when disable is
 * false; without such a camera it does nothing.
 */
using System;
using UnityEngine;

public class TNode_DisableMapCamera : TNode_Base
{
	public bool disable = true;

	public new static string GetName()
	{
		return "Tutorial Disable Map Camera";
	}

	public override void Activate()
	{
		base.Activate();
		HomeMapCamera homeMapCamera = UnityEngine.Object.FindObjectOfType<HomeMapCamera>();
		if ((bool)homeMapCamera)
		{
			homeMapCamera.dragEnabled = !this.disable;
		}
	}
}
