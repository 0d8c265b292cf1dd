/*
 * Drives the same blink shader, but every instance reads the line settings from four static
 * fields, so changing one affects every blinking widget at once. A UISprite gets a cloned atlas,
 * shared through this class's own static list. A UITexture gets its own copied material. Awake
 * sets up whichever widget is present and primes the values, and Update copies the statics into
 * the material.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Animation/Blick")]
public class UIAnimationShaderBlickEx : MonoBehaviour
{
	int _currentIndex               = 0;
	AtlasInfo _atlasInfo            = null;
	UISprite _sprite                = null;
	UIAtlas _oldAtlas               = null;
	UITexture _texture              = null;
	
	/// <summary>
	/// These are shared by all instances, and Update copies them into the materials, so an edit
	/// shows on the next update.
	/// </summary>
	public static float BlickLineA = 0.707f;
	public static float BlickLineB = 0.707f;
	public static float BlickLineC = 0.0f;
	public static float BlickLineWidth = 0.05f;

	static List<AtlasInfo> _newAtlas = new List<AtlasInfo>();
	
	void Awake ()
	{
		_sprite = GetComponent<UISprite>();
		if(_sprite)
		{
			_oldAtlas = _sprite.atlas;
			InitSprite();

			for(int i = 0; i < 3; i++)
				Update();
		}

		_texture = GetComponent<UITexture>();
		if(_texture)
		{
			InitTexture();

			for(int i = 0; i < 1; i++)
				Update();
		}
	}
	
	void InitSprite()
	{
		_newAtlas.RemoveAll(a => (a.atlas == null));

		// Matches the current atlas or an earlier clone of it, which Unity names after its source
		// plus "(Clone)".
		AtlasInfo newAtlas = _newAtlas.Find(a=>a.atlas == _sprite.atlas || a.atlas.name == _sprite.atlas.name + "(Clone)");

		if( newAtlas == null )
		{
			newAtlas            = new AtlasInfo();
			newAtlas.atlas      = (UIAtlas)Object.Instantiate(_sprite.atlas);
			// No material info is used here; the static fields take its place.
			newAtlas.matInfo    = null;
			newAtlas.currentIndex = 0;

			_newAtlas.Add(newAtlas);
		}

		_atlasInfo = _newAtlas.Find(a => a == newAtlas);

		_atlasInfo.blinkLineC = BlickLineC;
		_currentIndex = 0;

		Material mat = new Material(newAtlas.atlas.spriteMaterial);
		mat.hideFlags = HideFlags.DontSave;
		mat.CopyPropertiesFromMaterial(newAtlas.atlas.spriteMaterial);
		mat.shader = Shader.Find("Unlit/Transparent Colored Blick");
		newAtlas.atlas.spriteMaterial = mat;

		_sprite.atlas = newAtlas.atlas;
	}

	void InitTexture()
	{
		// With a textured material, that material is copied; otherwise a new one is built from the
		// widget's shader and main texture. In both cases the widget's own texture and shader are
		// cleared and the new material is assigned.
		if(_texture.material && _texture.material.mainTexture)
		{
			Material mat = new Material(_texture.material);
			mat.hideFlags = HideFlags.DontSave;
			mat.CopyPropertiesFromMaterial(_texture.material);
			mat.shader = Shader.Find("Unlit/Transparent Colored Blick");

			_texture.mainTexture = null;
			_texture.shader = null;
			_texture.material = mat;
 		}
		else
		{
			Material mat = new Material(_texture.shader);
			mat.hideFlags = HideFlags.DontSave;
			mat.mainTexture = _texture.mainTexture;
			mat.shader = Shader.Find("Unlit/Transparent Colored Blick");

			_texture.mainTexture = null;
			_texture.shader = null;
			_texture.material = mat;
		}
	}
	
	void Update ()
	{
		if(_sprite)
		{
			// When the shared clone has been destroyed, the sprite goes back to its original atlas
			// and a new clone is made from it.
			if( _atlasInfo.atlas == null )
			{
				_sprite.atlas = _oldAtlas;

				InitSprite();
			}

			if(_sprite == null || _sprite.atlas == null)
				return ;
			
			if( _atlasInfo == null )
				return ;
			
			// 패닝 하면서 재반복 셋팅..
			if(_currentIndex != _atlasInfo.currentIndex)
			{
				// Uses the same parity step as the other blink component, but the values are
				// copied straight from the statics instead of being accumulated.
				_atlasInfo.blinkLineC = BlickLineC;
				_sprite.atlas.spriteMaterial.SetFloat("_BlinkLineA", BlickLineA);
				_sprite.atlas.spriteMaterial.SetFloat("_BlinkLineB", BlickLineB);
				_sprite.atlas.spriteMaterial.SetFloat("_BlinkLineC", BlickLineC);
				_sprite.atlas.spriteMaterial.SetFloat("_BlinkLineWidth", BlickLineWidth);

				_atlasInfo.currentIndex = (_atlasInfo.currentIndex == 0) ? 1 : 0;
			}

			_currentIndex = (_currentIndex == 0) ? 1 : 0;
		}
		else if(_texture)
		{
			// Each texture owns its material, so the values are written on every update without
			// any parity check.
			_texture.material.SetFloat("_BlinkLineA", BlickLineA);
			_texture.material.SetFloat("_BlinkLineB", BlickLineB);
			_texture.material.SetFloat("_BlinkLineC", BlickLineC);
			_texture.material.SetFloat("_BlinkLineWidth", BlickLineWidth);
		}
	}
}
