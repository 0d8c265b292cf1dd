using UnityEngine;

// One pain indicator of the HUD (the red mark showing where a hit came from).
public class PainHUDInfo
{
	public GameObject obj;
	public UISprite sprite;
	public UIAnimationAlpha animation;
}
