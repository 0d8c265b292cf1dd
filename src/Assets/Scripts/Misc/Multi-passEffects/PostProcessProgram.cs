using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// This class implements list of post-effects with provided configuration.
/// Resources are created and released appropriately automatically.
/// Execution of this program is done by PostProcessManager.
/// </summary>
public class PostProcessProgram
{
	private const string DEBUG_OUTPUT_SHADER = "Renneren/Post Effect/Debug Output";
	
	public enum DebugOutput
	{
		Nothing = -1,
		Color = 0,
		Alpha = 1,
	}

	private Camera _postProcessManagerCamera;
	
	private Material _composeMaterial;

	private Material _debugMaterial;

	private int _maxPassCount;
	
	private Dictionary<Type, int> _postEffectsMap;

	private List<PostEffect> _postEffectsList;

	private RenderTextureManager _renderTextureManager = new RenderTextureManager();

	/// <summary>
	/// The compositor material is hidden and not saved with the scene; DestroyResources destroys
	/// it.
	/// </summary>
	internal PostProcessProgram(Shader composeShader, PostProcessConfiguration config, Camera postProcessManagerCamera)
	{
		_postProcessManagerCamera = postProcessManagerCamera;
		_composeMaterial = new Material(composeShader);
		_composeMaterial.name = GetType() + " Compositor Material";
		_composeMaterial.hideFlags = HideFlags.HideAndDontSave;

		//Init() post effects and rts
		CollectEffects(config);
		// firstTime forces Show/Hide on fresh effects whatever their IsVisible reports.
		CollectPasses(config, false, true);
	}

	internal void Update(PostProcessConfiguration config)
	{
		// Old effect instances are hidden and destroyed before CollectEffects replaces the list
		// with new instances.
		if (config.SettingsChanged)
		{
			// Init() new effects according to current configuration
			int passCount = _postEffectsList.Count;
			for (int i = 0; i < passCount; i++)
			{
				PostEffect effect = _postEffectsList[i];
				AdjustVisibility(effect, false, false);
				effect.Destroy();
			}
			
			// update settings and fill/update effects list
			CollectEffects(config);
			// destroyFirst is false because these effects were created in the line above.
			CollectPasses(config, false, false);
		}

		// update enable state of visible effects
		bool configurationChanged = false;
		int count = _postEffectsList.Count;

		for (int i = 0; i < count; i++)
		{
			PostEffect effect = _postEffectsList[i];
			PostEffectSettings effectSettings = config.GetSettings(effect.GetType());

			//call every-frame effect configuration update
			if (effect.Tick(effectSettings) == PostEffect.PipelineResetStatus.Reset)
			{
				// Reset from any effect triggers a single rebuild of all passes after the loop.
				configurationChanged = true; // caller requests passes rebuilt
			}
			// call effect visual show/hide according to their enable property
			AdjustVisibility(effect, effectSettings.enabled, false);
		}

		// rebuild passes if requested
		if (configurationChanged)
		{
			// Render textures are dropped before CollectPasses, whose effect Init calls register
			// them again.
			_renderTextureManager.DestroyAllRenderTextures();
			CollectPasses(config, true, false);
		}
	}

	/// <summary>
	/// With force set, Show/Hide runs even when IsVisible already matches.
	/// </summary>
	private static void AdjustVisibility(PostEffect effect, bool show, bool force)
	{
		if (show)
		{
			if (force || !effect.IsVisible)
			{
				effect.Show();
			}
		}
		else
		{
			if (force || effect.IsVisible)
			{
				effect.Hide();
			}
		}
	}

	private void CollectEffects(PostProcessConfiguration config)
	{
		//updates settings
		config.Init();
		
		//clear
		_postEffectsMap = new Dictionary<Type, int>();
		_postEffectsList = new List<PostEffect>();

		var effectTypes = config.GetPostEffectTypes();
		// List order follows the dictionary keys; the map stores each type's index into the list.
		foreach (var type in effectTypes) // arbitrary fixed order
		{
			_postEffectsMap.Add(type, _postEffectsList.Count);
			// true allows a non-public parameterless constructor.
			_postEffectsList.Add(Activator.CreateInstance(type, true) as PostEffect);
		}
	}

	private void CollectPasses(PostProcessConfiguration config, bool destroyFirst, bool firstTime)
	{
		// The maximum is taken over all effects, hidden ones included.
		_maxPassCount = 0;
		int countPass1 = _postEffectsList.Count;
		for (int i = 0; i < countPass1; i++)
		{
			PostEffect effect = _postEffectsList[i];
			PostEffectSettings effectSettings = config.GetSettings(effect.GetType());
			if (destroyFirst)
			{
				// force hide effects to cleanup gui
				AdjustVisibility(effect, false, false);
				effect.Destroy();
			}
			
			// update effect settings
			effect.Init(effectSettings, _postProcessManagerCamera, _renderTextureManager);
			
			// update pass count
			if (_maxPassCount < effect.GetPassCount())
			{
				_maxPassCount = effect.GetPassCount();
			}

			// force show effects if configured so
			AdjustVisibility(effect, effectSettings.enabled, firstTime);
		}
		
		// commit render texture changes
		_renderTextureManager.CreateAllRenderTextures();
	}
	
	internal void PlayEffect(PostProcessConfiguration config, Type effectType)
	{
		int index;
		if (_postEffectsMap.TryGetValue(effectType, out index))
		{
			PostEffectSettings effectSettings = config.GetSettings(effectType);
			// Types not in this program are ignored. Settings are enabled before Show; StopEffect
			// hides before disabling.
			effectSettings.enabled = true;
			
			PostEffect effect = _postEffectsList[index];
			effect.Show();
		}
	}

	internal void StopEffect(PostProcessConfiguration config, Type effectType)
	{
		int index;
		if (_postEffectsMap.TryGetValue(effectType, out index))
		{
			PostEffect effect = _postEffectsList[index];
			effect.Hide();

			PostEffectSettings effectSettings = config.GetSettings(effectType);
			effectSettings.enabled = false;
		}
	}


	
	// Execute effect shaders over given RT; destination RT can be same source
	internal void Execute(PostProcessConfiguration config, RenderTextureWrapper source, RenderTextureWrapper sourceDepth,
		RenderTextureWrapper destination)
	{
		int passCount1 = _postEffectsList.Count;
		// Pass-major order: every visible effect runs pass p before any runs p+1. Effects with
		// fewer passes skip the later ones.
		for (int pass = 0; pass < _maxPassCount; pass++)
		{
			for (int i = 0; i < passCount1; i++)
			{
				PostEffect effect = _postEffectsList[i];
				if (effect.IsVisible && pass < effect.GetPassCount())
				{
					effect.DoPass(config.GetSettings(effect.GetType()), source, sourceDepth, pass);
				}
			}
		}
		
		// patch compose material
		int passCount3 = _postEffectsList.Count;
		for (int i = 0; i < passCount3; i++)
		{
			PostEffect effect = _postEffectsList[i];
			if (effect.IsVisible)
			{
				effect.PatchCompose(config.GetSettings(effect.GetType()), _composeMaterial);
			}
		}
		
		// Pass 0 of the compositor writes to destination, which may be the same wrapper as source.
		RenderTextureManager.Blit(source, destination, _composeMaterial, 0);
	}
	
	// Draw post-effects compilation schematic; for debugging purposes only
	internal void ExecuteDebug(PostProcessConfiguration config, RenderTextureWrapper source,
		RenderTextureWrapper sourceDepth, RenderTextureWrapper destination, DebugOutput debugOutput)
	{
		// build material if needed
		if (null == _debugMaterial)
		{
			_debugMaterial = new Material(Shader.Find(DEBUG_OUTPUT_SHADER));
			_debugMaterial.name = GetType() + " Debug Material";
			_debugMaterial.hideFlags = HideFlags.HideAndDontSave;
		}

		destination.SetAsDestination();
		GL.Clear(true, true, Color.black);
		RenderTextureManager.Blit(source, destination, _debugMaterial, 0);

		// get RT size
		int width = destination.Width();
		int height = destination.Height();

		// for each pass: render effects and draw them
		Rect glRt = new Rect(0, 0, width, height);
		List<UberRenderTexture> rts = _renderTextureManager._uberTextures;
		if (rts.Count > 0)
		{
			// clear RTs before render
			float maxWidth = 0;
			for (int i = 0; i < rts.Count; i++)
			{
				RenderTexture rt = rts[i].renderTexture;
				RenderTexture.active = rt;
				GL.Viewport(new Rect(0, 0, rt.width, rt.height));
				GL.Clear(true, true, Color.black);
				if (maxWidth < rt.width)
					maxWidth = rt.width;
			}
		
			// tune target widths
			float widthFrag = width / _maxPassCount - 2;
		
			// log RT to screen
			int count = _postEffectsList.Count;
			for (int pass = 0; pass < _maxPassCount;++pass)
			{
				// Pass p is shown from uber texture p % 2, so the thumbnails alternate between the
				// first two.
				RenderTexture currentTarget = rts[pass%2].renderTexture;
				for (int i = 0; i < count; i++)
				{
					PostEffect effect = _postEffectsList[i];
					if (effect.IsVisible && pass < effect.GetPassCount())
					{
						PostEffectSettings effectSettings = config.GetSettings(effect.GetType());
						effect.DoPass(effectSettings, source, sourceDepth, pass);
					}
				}

				// tune current pass RT Rect in gl coords (fullframe default)
				destination.SetAsDestination();
				float aspect = (float)currentTarget.height / currentTarget.width;
				// Scaled so the widest uber texture fills widthFrag, with its aspect ratio kept.
				glRt.width = currentTarget.width * widthFrag / maxWidth;
				glRt.height = glRt.width * aspect;

				// draw schematic element
				GL.Viewport(glRt);
				_debugMaterial.SetTexture("_MainTex", currentTarget);
				// The enum value picks the debug shader pass: Color 0, Alpha 1. Nothing (-1) is
				// not guarded here.
				_debugMaterial.SetPass(((int)debugOutput));
				RenderTextureManager.DrawScreenQuad();
				
				glRt.x += widthFrag + 2;
			}
		}
	}

	/// <summary>
	/// Materials are destroyed first, then effects are hidden and destroyed, then render textures.
	/// </summary>
	internal void DestroyResources()
	{
		// destroy materials
		if (null != _composeMaterial)
		{
			Object.DestroyImmediate(_composeMaterial);
			_composeMaterial = null;
		}

		if (null != _debugMaterial)
		{
			Object.DestroyImmediate(_debugMaterial);
			_debugMaterial = null;
		}

		// hide all
		int count = _postEffectsList.Count;
		for (int i = 0; i < count; i++)
		{
			PostEffect effect = _postEffectsList[i];
			effect.Hide();
			effect.Destroy();
		}
		
		// destroy all render textures
		_renderTextureManager.DestroyAllRenderTextures();
	}
}
