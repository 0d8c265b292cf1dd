/*
 * Spawns a separate effect object beside this one, offset by `shift`, and keeps itself running as
 * a looped animation. Once no UIAnimation found on that object is still playing, it destroys the
 * object and stops. The x and y of the spawned object's absolute-scale targets are multiplied by
 * `scale`.
 */
using UnityEngine;

public class UIAnimationRewardFx : UIAnimation
{
	public Vector2 scale = Vector2.one;
	public Vector3 shift;
	Transform _fx;
	UIAnimation[] _anims;
	bool _run;

	protected override void OnPlay()
	{
		_run = true;
		looped = true;
	}

	protected override void OnUpdate(float factor)
	{
		if(_fx == null)
		{
			if(_run)
			{
				// The object is created on the first update after play. The method then returns,
				// so the playing check starts one update later.
				_fx = Util.CreateGameObject("RewardAnimationFx").transform;
				_fx.parent = transform.parent;
				_fx.localPosition = transform.localPosition + shift;
				_fx.gameObject.layer = Const.GUILayer;

				_anims = _fx.GetComponents<UIAnimation>();

				//! 스케일 적용 모하냐.
				foreach(UIAnimation anim in _anims)
				{
					// Only x and y are scaled, so a target of (2,2) with scale (0.5,1) becomes
					// (1,2).
					if(anim is UIAnimationScaleAbsolute)
					{
						(anim as UIAnimationScaleAbsolute).to = Vector2.Scale((Vector2)((anim as UIAnimationScaleAbsolute).to), scale);
					}
				}
			}

			return;
		}

		bool playing = false;
		for(int i = 0; i < _anims.Length; ++i)
		{
			playing |= (_anims[i] != null) && (_anims[i].isPlaying);
		}

		// This is also true at once when the object has no animations, so the object is removed on
		// the next update.
		if(!playing)
		{
			Destroy(_fx.gameObject);
			_fx = null;
			_run = false;
			
			Stop ();
		}
	}
}
