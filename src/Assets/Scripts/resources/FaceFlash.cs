/*
 * Makes the faces of a weapon owner's meshes flash by writing a colour into the _FacesFlashColor
 * property of their materials, and optionally into the global shoot-light colour and position.
 * FireStart collects the matching materials and enters START. FireEnd switches to END. Update
 * counts down the current phase, evaluates that phase's curve into _currentPower and pushes the
 * resulting colour to the materials. START leads to either a looping MIDDLE or to END, MIDDLE
 * repeats until FireEnd is called, and END returns to NULL, where ClearFlashedObjects resets the
 * colour and shader keywords.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaceFlash : MonoBehaviour
{
	private enum StateOfFlash
	{
		/// <summary>
		/// NULL has the value 0, which the `_state != 0` checks compare against.
		/// </summary>
		NULL,
		START,
		MIDDLE,
		END
	}

	public float MaxFlashIntensity = 1f;

	public Color FlashColor = Color.yellow;

	public float TimeForStartFlash = 0.05f;

	public AnimationCurve StartCurve;

	public bool WithMiddleFlash;

	public float PeriodForMiddleFlash = 0.05f;

	public AnimationCurve MiddleCurve;

	public float TimeForEndFlash = 0.05f;

	public AnimationCurve EndCurve;

	public bool ApplyColorForGlobalShootColor;

	/// <summary>
	/// Flash strength last taken from a curve. It is carried across phase changes and restarts so
	/// the flash does not jump.
	/// </summary>
	private float _currentPower;

	private StateOfFlash _state;

	private float _startTimeEffect;

	private AnimationCurve _currentCurve;

	public float LightRadius = 15f;

	/// <summary>
	/// Holds the per-renderer material instances currently flashing. It becomes null after
	/// ClearFlashedObjects until SetFlashedObjects rebuilds it.
	/// </summary>
	private List<Material> _objectsThatShowFlashFaces = new List<Material>();

	/// <summary>
	/// Copies only the configuration fields, not the runtime state. The curve fields end up
	/// referencing the same AnimationCurve objects as orig.
	/// </summary>
	public void CopyFrom(FaceFlash orig)
	{
		MaxFlashIntensity = orig.MaxFlashIntensity;
		FlashColor = orig.FlashColor;
		TimeForStartFlash = orig.TimeForStartFlash;
		StartCurve = orig.StartCurve;
		WithMiddleFlash = orig.WithMiddleFlash;
		PeriodForMiddleFlash = orig.PeriodForMiddleFlash;
		MiddleCurve = orig.MiddleCurve;
		TimeForEndFlash = orig.TimeForEndFlash;
		EndCurve = orig.EndCurve;
		ApplyColorForGlobalShootColor = orig.ApplyColorForGlobalShootColor;
		LightRadius = orig.LightRadius;
	}

	public void FireStart(Transform weaponOwnerTransform)
	{
		// The curve's first key is replaced with the current power, so a restart mid-flash begins
		// from the present brightness instead of from the curve's own start.
		_currentCurve = new AnimationCurve(StartCurve.keys);
		_currentCurve.MoveKey(0, new Keyframe(0f, _currentPower, 0f, 1f));
		// A flash that is still running is cleared first, which also zeroes _currentPower before
		// the materials are collected again.
		if (_state != 0)
		{
			ClearFlashedObjects();
		}
		_startTimeEffect = TimeForStartFlash;
		_state = StateOfFlash.START;
		SetFlashedObjects(weaponOwnerTransform);
	}

	public void FireEnd()
	{
		if (_state != 0)
		{
			_state = StateOfFlash.END;
			_startTimeEffect = TimeForEndFlash;
			_currentCurve = new AnimationCurve(EndCurve.keys);
			if (_objectsThatShowFlashFaces != null)
			{
				// With materials present, the end curve starts from the current power. Otherwise
				// it starts from full strength, 1.
				Keyframe keyframe = new Keyframe(0f, _currentPower, 1f, 0f);
				_currentCurve.MoveKey(0, keyframe);
			}
			else
			{
				_currentCurve.MoveKey(0, new Keyframe(0f, 1f, 1f, 0f));
			}
		}
	}

	public void SetFlashedObjects(Transform weaponOwnerTransform)
	{
		_objectsThatShowFlashFaces = new List<Material>();
		// The colour scales FlashColor by MaxFlashIntensity and _currentPower, so it is black
		// whenever the power is 0.
		Color color = FlashColor * MaxFlashIntensity * _currentPower;
		if (weaponOwnerTransform != null)
		{
			Renderer[] componentsInChildren = weaponOwnerTransform.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in componentsInChildren)
			{
				// Renderer.material returns a per-renderer material instance. Only materials that
				// expose _FacesFlashColor are tracked.
				if (renderer.material != null && renderer.material.HasProperty("_FacesFlashColor"))
				{
					_objectsThatShowFlashFaces.Add(renderer.material);
					renderer.material.SetColor("_FacesFlashColor", color);
					if (ApplyColorForGlobalShootColor)
					{
						Shader.SetGlobalColor("_ShootLightColor", color);
						Shader.SetGlobalVector("_ShootLightPos", new Vector4(PlayerRoot.Position.x, PlayerRoot.Position.y, PlayerRoot.Position.z, LightRadius));
					}
					// The keywords are toggled so the shader switches into its flash variant.
					List<string> list = new List<string>(renderer.material.shaderKeywords);
					list.Add("FACES_FLASH_ENABLED");
					list.Remove("FACES_FLASH_DISABLED");
					renderer.material.shaderKeywords = list.ToArray();
				}
			}
		}
	}

	private void ClearFlashedObjects()
	{
		if (_objectsThatShowFlashFaces != null)
		{
			_currentPower = 0f;
			Color color = FlashColor * MaxFlashIntensity * _currentPower;
			foreach (Material objectsThatShowFlashFace in _objectsThatShowFlashFaces)
			{
				if (objectsThatShowFlashFace != null)
				{
					objectsThatShowFlashFace.SetColor("_FacesFlashColor", color);
					if (ApplyColorForGlobalShootColor)
					{
						Shader.SetGlobalColor("_ShootLightColor", color);
						Shader.SetGlobalVector("_ShootLightPos", new Vector4(PlayerRoot.Position.x, PlayerRoot.Position.y, PlayerRoot.Position.z, LightRadius));
					}
					List<string> list = new List<string>(objectsThatShowFlashFace.shaderKeywords);
					list.Remove("FACES_FLASH_ENABLED");
					list.Add("FACES_FLASH_DISABLED");
					objectsThatShowFlashFace.shaderKeywords = list.ToArray();
				}
			}
			_objectsThatShowFlashFaces.Clear();
			_objectsThatShowFlashFaces = null;
		}
	}

	private void SetFaceFlashColorToMaterials(float maxTime, float currentTime)
	{
		if (_objectsThatShowFlashFaces != null)
		{
			// The curve input runs from 0 to 1 as the countdown falls. Example: maxTime 0.05 with
			// 0.02 remaining gives (0.05 − 0.02) / 0.05 = 0.6.
			_currentPower = _currentCurve.Evaluate((maxTime - currentTime) / maxTime);
			Color color = FlashColor * MaxFlashIntensity * _currentPower;
			foreach (Material objectsThatShowFlashFace in _objectsThatShowFlashFaces)
			{
				objectsThatShowFlashFace.SetColor("_FacesFlashColor", color);
			}
			if (ApplyColorForGlobalShootColor)
			{
				Shader.SetGlobalColor("_ShootLightColor", color);
				Shader.SetGlobalVector("_ShootLightPos", new Vector4(PlayerRoot.Position.x, PlayerRoot.Position.y, PlayerRoot.Position.z, LightRadius));
			}
		}
	}

	private void Update()
	{
		if (_state == StateOfFlash.NULL)
		{
			return;
		}
		_startTimeEffect -= Time.deltaTime;
		switch (_state)
		{
		case StateOfFlash.START:
			if (_startTimeEffect < 0f)
			{
				if (WithMiddleFlash)
				{
					_startTimeEffect = PeriodForMiddleFlash;
					_state = StateOfFlash.MIDDLE;
					_currentCurve = new AnimationCurve(MiddleCurve.keys);
				}
				else
				{
					_startTimeEffect = TimeForStartFlash;
					_state = StateOfFlash.END;
					_currentCurve = new AnimationCurve(EndCurve.keys);
				}
			}
			else
			{
				SetFaceFlashColorToMaterials(TimeForStartFlash, _startTimeEffect);
			}
			break;
		case StateOfFlash.MIDDLE:
			// MIDDLE restarts its period whenever it expires, so it loops until FireEnd switches
			// to END.
			if (_startTimeEffect < 0f)
			{
				_startTimeEffect = PeriodForMiddleFlash;
			}
			SetFaceFlashColorToMaterials(PeriodForMiddleFlash, _startTimeEffect);
			break;
		case StateOfFlash.END:
			// When END expires, the state returns to NULL before the materials are reset, so
			// Update stops driving them.
			if (_startTimeEffect < 0f)
			{
				_startTimeEffect = 0f;
				_state = StateOfFlash.NULL;
				ClearFlashedObjects();
			}
			else
			{
				SetFaceFlashColorToMaterials(TimeForEndFlash, _startTimeEffect);
			}
			break;
		}
	}
}
