/*
 * Keeps a per-effect-type cache of PostEffectSettings components, filled from this object's
 * components and then from an optional shared configuration's object. Lookups rebuild the cache
 * lazily when a local dirty flag is set or the shared configuration's version counter differs from
 * the one last recorded. Adding or removing settings on a shared configuration therefore
 * invalidates every configuration that points at it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Renneren/PostProcess/PostProcessConfiguration")]
public class PostProcessConfiguration : MonoBehaviour

{
	public PostProcessConfiguration SharedConfiguration;
	
	private Dictionary<Type, PostEffectSettings> _currentSettings =
		new Dictionary<Type, PostEffectSettings>();

	private bool _settingsChanged = true;

	private int _settingsVersion;

	private int _sharedVersionSeen = -1;

	internal bool SettingsChanged
	{
		get
		{
			return _settingsChanged ||
			       (SharedConfiguration != null && SharedConfiguration._settingsVersion != _sharedVersionSeen);
		}
	}

	// rebuild _currentSettings from own and shared components
	internal void Init()
	{
		_currentSettings.Clear();
		// Own components go in before shared ones and duplicate types are skipped, so a local
		// settings component wins over a shared one of the same type.
		AddSettingsFromComponents(gameObject);
		if (SharedConfiguration != null)
		{
			AddSettingsFromComponents(SharedConfiguration.gameObject);
			_sharedVersionSeen = SharedConfiguration._settingsVersion;
		}
		_settingsChanged = false;
	}
	
	private void AddSettingsFromComponents(GameObject go)
	{
		PostEffectSettings[] postEffectSettings = go.GetComponents<PostEffectSettings>();
		for (int i = 0; i < postEffectSettings.GetLength(0); i++)
		{
			if (!_currentSettings.ContainsKey(postEffectSettings[i].GetPostEffectType()))
			{
				_currentSettings.Add(postEffectSettings[i].GetPostEffectType(), postEffectSettings[i]);
			}
		}
	}
	internal void AddSettings(PostEffectSettings sett)
	{
		// The argument is not used; bumping the version makes configurations sharing this one
		// report SettingsChanged and rebuild.
		_settingsChanged = true;
		_settingsVersion++;
	}
	
	internal void RemoveSettings(PostEffectSettings sett)
	{
		_settingsChanged = true;
		_settingsVersion++;
	}
	
	// return null if not configured
	internal PostEffectSettings GetSettings(Type type)
	{
		if (SettingsChanged)
		{
			Init();
		}
		PostEffectSettings settings = null;
		_currentSettings.TryGetValue(type, out settings);
		return settings;
	}

	// returns list of declared effects
	internal List<Type> GetPostEffectTypes()
	{
		if (SettingsChanged)
		{
			Init();
		}
		return new List<Type>(_currentSettings.Keys);
	}
	
	// stores blend settings
	internal void Blend2PostProcessConfigurations(PostProcessConfiguration confFrom, 
		PostProcessConfiguration confTo, float lerpTime)
	{
		// For example, 1.5 is passed on as 1 and -0.2 as 0.
		lerpTime = Mathf.Clamp01(lerpTime);
		// Walks the cache as it stands, without rebuilding it; a type missing from confFrom or
		// confTo is passed as null.
		foreach (var KeyValue in _currentSettings)
		{
			KeyValue.Value.Blend(confFrom.GetSettings(KeyValue.Key),
				confTo.GetSettings(KeyValue.Key), lerpTime);
		}
	}

	// make deep copy of this configuration
	internal PostProcessConfiguration Clone()
	{
		GameObject newConfGo = new GameObject(name, typeof(PostProcessConfiguration));
		PostProcessConfiguration outConf = newConfGo.GetComponent<PostProcessConfiguration>();
		// The copy shares the same shared configuration, and only this object's own settings
		// components are copied, each into a new component of the same type.
		outConf.SharedConfiguration = SharedConfiguration;
		if (SettingsChanged)
		{
			Init();
		}
		PostEffectSettings[] settings = gameObject.GetComponents<PostEffectSettings>();
		foreach (var t in settings)
		{
			PostEffectSettings newSettings = 
				(PostEffectSettings)outConf.gameObject.AddComponent(t.GetType());
			t.Clone(newSettings);
		}
		return outConf;
	}
}
