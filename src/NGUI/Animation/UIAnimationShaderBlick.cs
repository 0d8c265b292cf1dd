/*
 * Makes a UISprite shimmer by pointing it at a clone of its atlas whose material uses the blink
 * shader. Clones are kept in a static list shared by every instance of this component, so sprites
 * on the same atlas share one clone and one AtlasInfo. The line parameters come from a
 * BlickMaterialInfos asset, loaded once from Resources and chosen by _blickType. Start finds the
 * sprite and runs Init, Update advances the line offset, and OnDestroy restores the original
 * atlas.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared per-atlas state: the clone, its line settings, the running offset, and a parity flag that
/// limits how often the offset advances.
/// </summary>
public class AtlasInfo
{
	public BlickMaterialInfo matInfo;
	public UIAtlas atlas            = null;
	public float blinkLineC         = 0;
	public int currentIndex         = 0;
}

[AddComponentMenu("NGUI/Animation/Blick")]
public class UIAnimationShaderBlick : MonoBehaviour
{
	public BlickMaterialType _blickType;
	int _currentIndex               = 0;
	AtlasInfo _atlasInfo            = null;

	UISprite _texture               = null;
	UIAtlas _oldAtlas               = null;
	static List<AtlasInfo> _newAtlas = new List<AtlasInfo>();
	static BlickMaterialInfos _blickMaterialInfos = null;

	public void SetBlickType(BlickMaterialType blickType)
	{
		_blickType = blickType;
		
		if(_atlasInfo != null)
		{
			// Changes the settings on the shared entry, so every sprite that uses the same clone
			// follows the new type.
			_atlasInfo.matInfo = _blickMaterialInfos._blickMaterialInfos.Find(bmInfo => bmInfo.blickType == _blickType);
		}
	}
	
	void Start ()
	{
		_texture            = GetComponent<UISprite>();

		if(_texture == null )
			return;

		_oldAtlas = _texture.atlas;

		Init();
		
	}

	void OnDestroy()
	{
		if(_texture == null )
			return;

		_texture.atlas = _oldAtlas;
	}
	
	void Init()
	{
		if( _oldAtlas == null )
			return;

		// Drops entries whose clone has been destroyed before searching the list.
		_newAtlas.RemoveAll(a => (a.atlas == null));

		// 블링크 머테리얼 정보를 가져옴.
		if( _blickMaterialInfos == null )
		{
			_blickMaterialInfos = Resources.Load("Data/BlickMaterialInfos", typeof(BlickMaterialInfos)) as BlickMaterialInfos;

			if (_blickMaterialInfos == null)
			{
				return;
			}

		}

		// Matches either the original atlas or an earlier clone of it, because Unity names an
		// instantiated copy after its source plus "(Clone)".
		AtlasInfo newAtlas = _newAtlas.Find(a=>a.atlas == _oldAtlas || a.atlas.name == _oldAtlas.name + "(Clone)");

		if( newAtlas == null )
		{
			newAtlas            = new AtlasInfo();
			newAtlas.atlas      = (UIAtlas)Object.Instantiate(_oldAtlas);
			newAtlas.matInfo    = _blickMaterialInfos._blickMaterialInfos.Find(bmInfo => bmInfo.blickType == _blickType);
			newAtlas.currentIndex = 0;

			_newAtlas.Add(newAtlas);
		}

		_atlasInfo = _newAtlas.Find(a => a == newAtlas);

		_atlasInfo.blinkLineC = _atlasInfo.matInfo.blinkLineC;
		_currentIndex = 0;

		// A fresh material is built on each Init and replaces the clone's material. Its texture is
		// taken from the original atlas.
		Material mat = new Material(newAtlas.atlas.spriteMaterial);
		mat.hideFlags = HideFlags.DontSave;
		mat.CopyPropertiesFromMaterial(newAtlas.atlas.spriteMaterial);
		mat.shader = Shader.Find("Unlit/Transparent Colored Blick");
		mat.mainTexture = _oldAtlas.spriteMaterial.mainTexture;
		newAtlas.atlas.spriteMaterial = mat;
		
		_texture.atlas = newAtlas.atlas;

		// Runs Update three times at once so the shader values are set immediately rather than on
		// later frames.
		for( int i = 0; i < 3; i++ )
			Update();
	}
	
	void Update ()
	{
		// Init is retried on every frame while no clone is set up, for example when the material
		// info asset failed to load.
		if( _atlasInfo == null || _atlasInfo.atlas == null )
		{
			Init();
		}

		if(_atlasInfo == null || _atlasInfo.atlas == null )
			return ;

		// A frame whose UI delta is above 0.1 is skipped entirely, including the parity flip.
		if(TimeManager.GetUIAnimationDeltaTime(true) > 0.1f)
			return ;

		if(_texture == null || _texture.atlas == null)
			return ;
		
		// 패닝 하면서 재반복 셋팅..
		if(_currentIndex != _atlasInfo.currentIndex)
		{
			// The shared offset advances only when this sprite's parity differs from the entry's,
			// and then both flip. With two sprites starting at 0, the first frame moves nothing.
			// After that, only one of the two advances the offset on each frame.
			_atlasInfo.blinkLineC += TimeManager.GetUIAnimationDeltaTime(true) * _atlasInfo.matInfo.speed;
			
			_texture.atlas.spriteMaterial.SetFloat("_BlinkLineA", _atlasInfo.matInfo.blinkLineA);
			_texture.atlas.spriteMaterial.SetFloat("_BlinkLineB", _atlasInfo.matInfo.blinkLineB);
			
			float offset = _atlasInfo.blinkLineC;

			if(_atlasInfo.matInfo.looped)
			{
				// Looped lines wrap: with blinkLineC 2, an offset of 2.5 becomes 0.5 and is sent
				// to the shader as -0.5.
				offset = Mathf.Repeat( offset, _atlasInfo.matInfo.blinkLineC);
			}

			_texture.atlas.spriteMaterial.SetFloat("_BlinkLineC", -offset);
			_texture.atlas.spriteMaterial.SetFloat("_BlinkLineWidth", _atlasInfo.matInfo.blinkLineWidth);

			_atlasInfo.currentIndex = (_atlasInfo.currentIndex == 0) ? 1 : 0;
		}

		_currentIndex = (_currentIndex == 0) ? 1 : 0;
	}
}
