/*
 * Plays sound effects, music and ambient loops through a fixed set of reusable audio sources,
 * driven by an XML sound config. Initialize creates a 12-source round-robin pool, 5 dedicated
 * "unique" sources and one source each for music, ambient and rain. It then calls CacheSounds to
 * parse the config into per-id SoundInformation and clip lists, and drops the XML afterwards.
 * PlaySound looks up an id, picks a source and a random clip variant, and hands both to the source
 * wrapper. Update fades a shared low-pass cutoff value down and back up, exposed through
 * LowPassFR. LowMemoryWarningNotify empties both caches until TryToReloadAudioClips rebuilds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// sound manager class
/// can be used to store sound clips or get sounds from the resources branch of the game
/// </summary>
public class SoundManager : SingletonSpawningMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Sound ids passed to the play methods; each must match the id attribute of a SoundInfo entry
	/// in the config, otherwise GetSoundInformation returns null and the call plays nothing.
	/// </summary>
	public static string SOUND_OPEN_STORE_SCREEN                 = "str_open_close";
	public static string SOUND_CANCEL_BUTTON_CLICK               = "gm_button_cancel";
	public static string SOUND_PROCEED_BUTTON_CLICK              = "gm_button_click";
	public static string SOUND_SHOW_PRIZE						 = "roulette";
	public static string LEVEL_UP_SOUND                          = "level_up";
	public static string MISSION_FAIL_SOUND                      = "mission_fail";
	public static string MISSION_COMPLETE_SOUND                  = "mission_complete";
	public static string SOUND_STORE_CATEGORY_CHOSEN             = "str_category_chosen";
	public static string SOUND_STORE_CATEGORY_LIST               = "str_categories_list";
	public static string SOUND_STORE_PURCHASE_COMPLETE           = "str_purchase_completed";
	public static string SOUND_STORE_ITEM_EQUIPED                = "str_item_equipped";
	public static string SOUND_STORE_MYSTERY_BOX_ROLL            = "str_mystery_box_roll";
	public static string SOUND_STORE_MYSTERY_BOX_REWARD_BEGIN    = "str_mystery_box_reward_begin";
	public static string SOUND_STORE_MYSTERY_BOX_REWARD_END      = "str_mystery_box_reward_end";

	public static string SOUND_ANNOUNCER_MISSION_FAIL			 = "announcer_mission_fail";
	public static string SOUND_ANNOUNCER_MISSION_COMPLETE		 = "announcer_mission_complete";

	public static string SOUND_SCOPE_IN							 = "p_scope_on";
	public static string SOUND_SCOPE_OUT						 = "p_scope_off";
	public static string SOUND_BULLET_CAM_SFX					 = "eff_bullet_cam_echo";

	public static string SOUND_PLAYER_CONTUSION					 = "p_contusion";
	public static string SOUND_PLAYER_HIT						 = "p_wounded";
	public static string SOUND_PLAYER_LOW_HEALTH				 = "p_low_health";
	
	public static string SOUND_MEDKIT_USE						 = "cns_medkit_used";
	public static string SOUND_EXTRA_DAMAGE_USE				 	 = "cns_double_damage";
	
	public static string SOUND_ALLY_DEATH						 = "a_wounded";

	public static string SOUND_HIT_WOOD							 = "env_wood_hit";
	public static string SOUND_HIT_GROUND						 = "env_ground_hit";
	public static string SOUND_HIT_STONE						 = "env_rock_hit";
	public static string SOUND_HIT_METAL						 = "env_metal_hit";
	public static string SOUND_HIT_SAND							 = "env_sand_hit";
	public static string SOUND_HIT_WATER						 = "env_water_hit";

	public static string SOUND_ENEMY_PAIN						 = "e_common_pain";
	public static string SOUND_MISS_PLAYER						 = "env_miss_player";
	public static string SOUND_MISS_PLAYER_HEAVY				 = "env_miss_player_heavy";
	public static string SOUND_ENEMY_FALL_DOWN					 = "enemy_drop_ground";
	public static string SOUND_ENEMY_SURRENDER					 = "e_surrender";
	public static string SOUND_OFFICER_SPAWN_ENEMIES			 = "e_officer_spawn";
	public static string SOUND_ENEMY_KILL_YOU					 = "e_kill_player";
	public static string SOUND_START_STAGE_SPAWNER				 = "e_spawning_wave";
	public static string SOUND_ENEMY_CHARGE						 = "e_charge";
	public static string SOUND_ENEMY_BURNING_SCREAM				 = "e_burning_scream";
	public static string SOUND_ENEMY_HIT_BULLET_CAM				 = "bullet_cam_enemy_hit";
	public static string SOUND_ENEMY_RANDOM_SPEECH				 = "e_random_speech";
	public static string SOUND_ENEMY_OFFICER_DEATH				 = "e_officer_death";
	public static string SOUND_ENEMY_SNIPER_DEATH				 = "e_sniper_death";

	public static string SOUND_GRENADE_EXPLOSION				 = "exx_grenade_normal";	
	public static string SOUND_AIR_STRIKE_EXPLOSION			 	 = "exx_aircraft";

	public static string SOUND_GOGOGO						 	 = "l_urgent";
	public static string SOUND_ENEMY_GRENADE_ALLY_PANIC			 = "a_grenade_alert";
	public static string SOUND_COMMANDER_OBSTACLE				 = "l_obstacle";
	public static string SOUND_STAGE_CONTAINS_TANK_WARNING		 = "l_destroy_tank";
	public static string SOUND_STAGE_CONTAINS_SNIPER_WARNING	 = "l_destroy_sniper";
	public static string SOUND_LEITENANT_ARRIVE_TO_VP			 = "l_arrive_to_vp";
	public static string SOUND_ALLY_KILL_ENEMY					 = "a_kill_enemy";
	public static string SOUND_ALLY_SNIPER_SHOOT_WARNING		 = "a_sniper_shoot_warning";

	public static string SOUND_FIGHTER_PLANE_STRAFING			 = "pln_f_strafing_2_1";
	public static string SOUND_FIGHTER_PLANE_HIT				 = "pln_f_wounded";
	public static string SOUND_BOMBER_PLANE_HIT					 = "pln_b_wounded";
	
	public static string SOUND_FIGHTER_PLANE_ENGINE				 = "pln_f_engine";
	public static string SOUND_BOMBER_PLANE_ENGINE				 = "pln_b_engine";

	public static string SOUND_WATER_EXPLOSION					 = "exx_grenade_water";
	public static string SOUND_GROUND_EXPLOSION					 = "exx_explosion";
	public static string SOUND_ROCKET_EXPLOSION					 = "exx_bazooka_normal";
	public static string SOUND_MINE_EXPLOSION					 = "exx_mine";

	public static string SOUND_TAKE_OFF_STANDING_COVER			 = "p_exit_cover_standing";
	public static string SOUND_TAKE_STANDING_COVER				 = "p_enter_cover_standing";
	public static string SOUND_TAKE_OFF_SITTING_COVER			 = "p_exit_cover_crouch";
	public static string SOUND_TAKE_SITTING_COVER				 = "p_enter_cover_crouch";

	public static string SOUND_PLAYER_SWITCH_WEAPON				 = "p_weapon_change";
	public static string SOUND_PLAYER_THROW_GRENADE_VOICE		 = "p_vo_throw_grenade";
	public static string SOUND_PLAYER_JUMP						 = "p_jump_cover";
	public static string SOUND_RIFLE_BULLET_INSERT				 = "p_rifle_bullet_insert";
	public static string SOUND_CHANGE_VANTAGE_POINT				 = "p_change_vp";

	public static string SOUND_TANK_EXPLOSION				 	 = "tnk_explosion";
	public static string SOUND_TANK_EXPLOSION_SLOW_MOTION		 = "tnk_explosion_slow_motion";
	public static string SOUND_TANK_MAINGUN_SHOT				 = "tnk_main_gun";
	public static string SOUND_TANK_MACHINEGUN_SHOT				 = "tnk_machine_gun";

	public static string SOUND_ENEMY_HIT = "e_wounded";
	
	public static string SOUND_ENEMY_STUN = "tesla_stun_loop";
	public static string SOUND_TESLA_IDLE = "tesla_loop";

	/// <summary>
	/// Holds the same id as SOUND_FIGHTER_PLANE_STRAFING, so both names play the same config entry.
	/// </summary>
	public static string SOUND_AIRPLANE_SHOOT = "pln_f_strafing_2_1";
	
	public static string SOUND_COMBO_LEVEL_UP = "combo_level_up";

	public static string SOUND_AMBIENT_RAIN = "amb_rain";
	public static string SOUND_THUNDER_CRACK = "amb_thunder_crack";
	
	public static string SOUND_WEAPON_FLAME_SHOOT_LOOP = "p_shot_flame_loop";
	public static string SOUND_WEAPON_FLAME_IDLE = "p_shot_flame_idle";

	/// <summary>
	/// Size of the shared round-robin pool; the next pooled sound goes to the slot after the last
	/// one used, wrapping from 11 back to 0, whether or not that slot is still playing.
	/// </summary>
	private const int MAX_SOURCES = 12;
	/// <summary>
	/// A SoundInformation.uniqueSource of 0 to 4 selects one of these; a negative value sends the
	/// sound to the shared pool instead.
	/// </summary>
	private const int MAX_UNIQUE_SOURCES = 5;
	
	public static float LOW_PASS_FADE_SPEED = 20000;
	
	/// <summary>
	/// The low-pass is treated as released only while _lowPassFr equals exactly this value; the
	/// fade code clamps to it so the equality checks hold.
	/// </summary>
	public static float DEDAULT_LOW_PASS_FR = 22000;

	/// <summary>
	/// Stays 0 until Initialize reads the stored values, which default to 1.
	/// </summary>
	private static float _soundVolume = 0;
	private static float _musicVolume = 0;
	
	/// <summary>
	/// These defaults are overwritten by CacheSounds from the config root. Speeds are units per
	/// second because they are multiplied by deltaTime. For example, with a fade-in of 20000 and a
	/// cutoff of 1000, fading down from 22000 takes 21000 / 20000 = 1.05 s.
	/// </summary>
	private float _lowPassFadeinSpeed	 = 1;
	private float _lowPassFadeoutSpeed	 = 1;
	private float _lowPassCutoffValue =1000;
	private float _lowPassMaxLifeTime =3;
	
	
	public static float SoundVolume
	{
		get { return _soundVolume; }
		set
		{
			// Clamped before storing, so 1.5 is saved as 1. The key is the one Initialize reads
			// back.
			_soundVolume = Mathf.Clamp01(value);
			StorageManagerCached.WriteCached("GameOptions.SoundVolume", _soundVolume);
		}
	}
	
	public static float MusicVolume
	{
		get { return _musicVolume;}
		set
		{
			_musicVolume = Mathf.Clamp01(value);
			StorageManagerCached.WriteCached("GameOptions.MusicVolume", _musicVolume);
		}
	}
	
	public static float LowPassFR { get { return _lowPassFr; } }

	/// <summary>
	/// Static, so LowPassFR is shared. This relies on DEDAULT_LOW_PASS_FR being set first, which
	/// holds because static initialisers run in textual order.
	/// </summary>
	private static float _lowPassFr = DEDAULT_LOW_PASS_FR;
	
	private AudioSourceWrapper[] _sources;
	
	/// <summary>
	/// Index of the pool slot used most recently; -1 before any play, so the first pooled sound
	/// lands in slot 0.
	/// </summary>
	private int _lastPlayedSource;
	
	private AudioSourceWrapper[] _uniqueSources;

	private AudioSourceWrapper _musicSource;
	private string _lastPlayedMusic;

	private AudioSourceWrapper _ambientSource;
	private AudioSourceWrapper _ambientRainSource;
	
	/// <summary>
	/// Only set while CacheSounds runs; it is nulled right after each load.
	/// </summary>
	private XmlDocument _soundsConfig;

	/// <summary>
	/// Seconds spent holding at the cutoff after a contusion fade-in; compared against
	/// _lowPassMaxLifeTime in Update.
	/// </summary>
	private float _lowPassLifeTime;
	private bool _lowPassWaits;
	/// <summary>
	/// -1 fades the cutoff down, 1 fades it up, 0 is idle. The contusion fade and the interval fade
	/// each keep their own direction, but both move the same _lowPassFr.
	/// </summary>
	private float _lowPassFadeDirection;
	private float _intervalLowPassFadeDirection;

	/// <summary>
	/// An id is added here only after at least one clip is cached for it, so a found
	/// SoundInformation always has a non-empty clip list for GetAudioClip.
	/// </summary>
	private Dictionary<string, SoundInformation> _soundsInfoCache;
	private Dictionary<string, List<AudioClipWrapper>> _soundClipsCache;
	
	/// <summary>
	/// Volumes are read before CacheSounds. The config must stay assigned until CacheSounds
	/// returns, because it reads _soundsConfig directly.
	/// </summary>
	protected override void Initialize()
	{
		_soundsConfig = Utils.LoadXMLConfig("Sounds/Sounds.xml");
		
		_sources = new AudioSourceWrapper[MAX_SOURCES];
		for (int i = 0; i < MAX_SOURCES; i++)
		{
			_sources[i] = new GameObject("SoundSource", typeof(AudioSourceWrapper))
				.GetComponent<AudioSourceWrapper>();
			_sources[i].Init(transform);
		}

		_uniqueSources = new AudioSourceWrapper[MAX_UNIQUE_SOURCES];
		for (int i = 0; i < MAX_UNIQUE_SOURCES; i++)
		{
			_uniqueSources[i] = new GameObject("UniqueSoundSource", typeof(AudioSourceWrapper))
				.GetComponent<AudioSourceWrapper>();
			_uniqueSources[i].Init(transform);
		}

		_lastPlayedSource = -1;

		_musicSource = new GameObject("MusicSource", typeof(AudioSourceWrapper))
			.GetComponent<AudioSourceWrapper>();
		_musicSource.Init(transform);

		_ambientSource = new GameObject("AmbientSource", typeof(AudioSourceWrapper))
			.GetComponent<AudioSourceWrapper>();
		_ambientSource.Init(transform);
		
		_ambientRainSource = new GameObject("AmbientRainSource", typeof(AudioSourceWrapper))
			.GetComponent<AudioSourceWrapper>();
		_ambientRainSource.Init(transform);

		_soundsInfoCache = new Dictionary<string, SoundInformation>();
		_soundClipsCache = new Dictionary<string, List<AudioClipWrapper>>();
		_soundVolume = StorageHelper.ReadFloat("GameOptions.SoundVolume",1);
		_musicVolume = StorageHelper.ReadFloat("GameOptions.MusicVolume",1);
     	CacheSounds();
		_soundsConfig = null;
	}

	private AudioClipWrapper GetAudioClip(string id)
	{
		// Random.value * 10 rounds to 0..10, and that result modulo the clip count picks the
		// variant. With 3 clips, 0 and 10 are half as likely as the other values, giving indices
		// 0, 1 and 2 chances of 0.35, 0.35 and 0.30.
		var index = Mathf.RoundToInt(Random.value * 10.0f) % _soundClipsCache[id].Count;

		return _soundClipsCache[id][index];
	}

	/// <summary>
	/// The clip is loaded before the duplicate check. If a clip with the same name is already
	/// cached under this id, it returns null and adds nothing. CacheSounds ignores the return
	/// value.
	/// </summary>
	private AudioClipWrapper LoadAudioClip(string id, string path, string subtitle)
	{
		var audio = new AudioClipWrapper();
		var clip = ResourcesManager.Load(path) as AudioClip;
        
        if (_soundClipsCache.ContainsKey(id))
		{
			foreach (var item in _soundClipsCache[id])
			{
				if (item.clip.name == clip.name)
					return null;
			}
		}

		if (!_soundClipsCache.ContainsKey(id))
		{
			_soundClipsCache.Add(id, new List<AudioClipWrapper>());
		}

		audio.clip = clip;
		audio.subtitle = subtitle;
		_soundClipsCache[id].Add(audio);

		return audio;
	}

	private void CacheSounds()
	{
		XmlNode settingsNode = _soundsConfig.SelectSingleNode("sounds");
		
		// InvariantCulture makes "0.5" parse the same on any device locale. A missing attribute on
		// the root element makes this line throw.
		_lowPassCutoffValue = float.Parse(settingsNode.Attributes["contusion_cutoff_value"].Value, CultureInfo.InvariantCulture);
		_lowPassFadeinSpeed = float.Parse(settingsNode.Attributes["contusion_fade_in"].Value, CultureInfo.InvariantCulture);
		_lowPassFadeoutSpeed = float.Parse(settingsNode.Attributes["contusion_fade_out"].Value, CultureInfo.InvariantCulture);	
		_lowPassMaxLifeTime = float.Parse(settingsNode.Attributes["contusion_life_time"].Value, CultureInfo.InvariantCulture);
		
		

		XmlNodeList soundEntries = _soundsConfig.GetElementsByTagName("SoundInfo");
		
		foreach(XmlNode soundEntry in soundEntries)
		{
			// SoundInfo entries without an id, or without any SoundClip child, are skipped and
			// never become playable.
			if (soundEntry.Attributes.GetNamedItem("id") == null)
				continue;
			
			if (soundEntry.SelectNodes("SoundClip").Count == 0)
				continue;
			
			SoundInformation info = new SoundInformation();
			info.Parse(soundEntry);
			foreach (XmlNode clipNode in soundEntry.SelectNodes("SoundClip"))
			{
				var path = clipNode.Attributes["path"].Value;
				
				// When full sound variety is off, a clip's lowEndPath replaces its path wherever
				// one is given.
				if (!NormandyQualityRenderSettings.SoundsFullVarity && clipNode.Attributes.GetNamedItem("lowEndPath") != null)
				{
					path = clipNode.Attributes.GetNamedItem("lowEndPath").Value;
				}

				var subtitle = string.Empty;
				if (clipNode.Attributes.GetNamedItem("subtitle") != null)
				{
					subtitle = clipNode.Attributes["subtitle"].Value;
				}
				
				// An empty path skips the clip. An entry whose clips are all skipped therefore
				// gets no cache entry below.
				if (path != String.Empty)
				{
					LoadAudioClip(info.id, path, subtitle);
				}
			}
			
			// Info is cached only when clips exist. A second SoundInfo with an id already cached
			// here makes Add throw an ArgumentException.
			if (_soundClipsCache.ContainsKey(info.id))
			{
				_soundsInfoCache.Add(info.id, info);
			}

		}
	}

	private SoundInformation GetSoundInformation(string id)
	{
		if (_soundsInfoCache.ContainsKey(id))
		{
			return _soundsInfoCache[id];
		}

		return null;
	}
	
	/// <summary>
	/// Checks only the shared pool; sounds on unique, music or ambient sources are not seen.
	/// </summary>
	public bool IsPlaying(string id)
	{
		for (int i = 0; i < MAX_SOURCES; i++)
		{
			if (_sources[i] != null && _sources[i].Playing(id))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Runs after _lastPlayedSource has advanced, and walks backwards from newest to oldest,
	/// wrapping, skipping the slot about to be reused. The count starts at 1 for the new sound.
	/// With maxCopies 3, the newest older copy survives and every earlier one is stopped, so two
	/// copies play including the new one.
	/// </summary>
	private void StopOldExtraCopies(string id, int maxCopies)
	{
		int sourcesCountWithSoundPlayed = 1;
		for (int i = 1; i < MAX_SOURCES; i++)
		{
			var checkedSourceIndex = _lastPlayedSource - i;
			if (checkedSourceIndex < 0)
			{
				checkedSourceIndex += MAX_SOURCES;
			}
			
			if (_sources[checkedSourceIndex].Playing(id))
			{
				sourcesCountWithSoundPlayed++;

				if (sourcesCountWithSoundPlayed >= maxCopies)
				{
					_sources[checkedSourceIndex].Stop(0);
				}
			}
		}
	}
	
	private bool SoundCopyMinDurationPlayedAlready(SoundInformation info)
	{
		// Checks 11 slots backwards from the last used one. Before any play, -1 - i wraps to 11,
		// 10 and so on, so indices stay in range.
		for (int i = 0; i < MAX_SOURCES - 1; i++)
		{
			var sourceIndex = _lastPlayedSource - i;
			if (sourceIndex < 0)
			{
				sourceIndex += MAX_SOURCES;
			}
			
			// Any copy still below minDuration blocks the new play entirely; nothing is queued.
			if (_sources[sourceIndex].Playing(info.id) && _sources[sourceIndex].duration < info.minDuration)
			    return true;
		}
		
		return false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// The hold timer runs only after a contusion fade-in has reached the cutoff. After
		// _lowPassMaxLifeTime seconds it starts the fade back up.
		if (_lowPassWaits && _lowPassFr!=DEDAULT_LOW_PASS_FR)
		{
			_lowPassLifeTime+=Time.deltaTime;
			if (_lowPassLifeTime>_lowPassMaxLifeTime)
			{
				_lowPassFadeDirection=1;
				_lowPassLifeTime = 0;
				_lowPassWaits = false;
			}
		}
		
		// The contusion fade updates before the interval fade. Because both move _lowPassFr, only
		// one direction should be non-zero at a time, which StartIntervalLowPass and
		// StopIntervalLowPass ensure.
		UpdateLowPassFade(ref _lowPassFadeDirection, true);
		UpdateLowPassFade(ref _intervalLowPassFadeDirection, false);
	}

	/// <summary>
	/// The direction is passed by ref so that reaching the target resets the caller's own field to
	/// 0. Only the contusion fade sets _lowPassWaits on reaching the cutoff; the interval fade
	/// holds there until StopIntervalLowPass.
	/// </summary>
	private void UpdateLowPassFade(ref float fadeDirection, bool waitOnFinishFadeIn)
	{
		if (fadeDirection == -1)
		{
			_lowPassFr -=Time.deltaTime*_lowPassFadeinSpeed;
			if (_lowPassFr<=_lowPassCutoffValue)
			{
				_lowPassFr=_lowPassCutoffValue;			
				_lowPassWaits =waitOnFinishFadeIn;
				fadeDirection = 0;
			}
			
		}
		else if (fadeDirection == 1 )
		{
			_lowPassFr += Time.deltaTime * _lowPassFadeoutSpeed;
			if (_lowPassFr >= DEDAULT_LOW_PASS_FR)
			{
				_lowPassFr = DEDAULT_LOW_PASS_FR;
				fadeDirection = 0;
			}
		}
		
	}

	/// <summary>
	/// Plays on a source the caller owns, bypassing the pool and the min-duration and max-copy
	/// rules.
	/// </summary>
	public void PlaySound(AudioSourceWrapper source, string id, float fadein = 0f)
	{
		var info = GetSoundInformation(id);
		if (info == null)
			return;
			
		source.Play(info, GetAudioClip(info.id), fadein);
	}
	
	public void PlaySound(string id)
	{
		PlaySound(id, Vector3.zero);
	}

	public void PlaySound(string id, Vector3 position)
	{
		SoundInformation info = GetSoundInformation(id);
		if (info == null)
			return;
		AudioSourceWrapper source;
		// On a unique source, a new request is ignored while the current sound's duration is below
		// minDuration, so it cannot cut off that sound early.
		if (info.uniqueSource >= 0)
		{
			source = _uniqueSources[info.uniqueSource];
			if (source.duration < info.minDuration)
				return;
		}
		else
		{
			if (SoundCopyMinDurationPlayedAlready(info))
				return;
			
			// Advanced before StopOldExtraCopies so that its backward walk counts from the slot
			// the new sound will use.
			_lastPlayedSource = (_lastPlayedSource + 1) % MAX_SOURCES;
			if (info.maxCopies > 0)
			{
				StopOldExtraCopies(id, info.maxCopies);
			}
			source = _sources[_lastPlayedSource];
		}

		source.Play(info, position, GetAudioClip(info.id), 0);
	}
	
	public void PlayAmbientRain(string theme, float fadetime)
	{
		// Does nothing if rain is already playing, even when a different theme is requested.
		if (_ambientRainSource.Playing())
			return;
		
		var info = GetSoundInformation(theme);
			
		if (info == null)
			return;

		
		_ambientRainSource.Play(info, Vector3.zero, GetAudioClip(info.id), fadetime);
	}
	
	public void StopAmbientRainSound(float fadeTime)
	{
		if (_ambientRainSource != null)
		{
			_ambientRainSource.Stop(fadeTime);
		}
	}
	
	public void PlayAmbient(string theme)
	{
		if (_ambientSource.Playing())
			return;
		
		var info = GetSoundInformation(theme);
			
		if (info == null)
			return;
		
		// Starts with a 1-second fade-in.
		_ambientSource.Play(info, Vector3.zero, GetAudioClip(info.id), 1);
	}
	
	public void StopAmbientSound(float fadeTime)
	{
		if (_ambientSource != null)
		{
			_ambientSource.Stop(fadeTime);
		}
	}

	public void StopSounds(float fadeTime)
	{
		// Clearing the paused list keeps a later ResumeSounds from restarting sources stopped
		// here.
		_pausedSounds = null;
		if (_ambientSource != null)
		{
			_ambientSource.Stop(fadeTime);
		}
		if (_ambientRainSource != null)
		{
			_ambientRainSource.Stop(fadeTime);
		}
		if(_musicSource != null)
		{
			_musicSource.Stop(fadeTime);	
		}
		// Reaches every AudioSourceWrapper in the scene, including the pool and the unique
		// sources, not just the ones created by this class.
		var audioSources = FindObjectsOfType(typeof(AudioSourceWrapper)) as AudioSourceWrapper[];
		foreach (AudioSourceWrapper source in audioSources)
		{
			if (source)
				source.Stop(fadeTime);
		}
	}

	public void PlayMusic(string theme)
	{
		// The same theme already playing is left untouched; a different theme replaces the current
		// one on the single music source.
		if (_lastPlayedMusic == theme && _musicSource.Playing())
		{
			return;
		}
		
		var info = GetSoundInformation(theme);
		if (info == null)
			return;
		
		_lastPlayedMusic = theme;
		_musicSource.Play(info, Vector3.zero, GetAudioClip(info.id), 1);
	}

	public void PauseMusic(float fadeOutTime)
	{
		_musicSource.Pause(fadeOutTime);
	}

	public void ResumeMusic(float fadeInTime)
	{
		_musicSource.Resume(fadeInTime);
	}

	/// <summary>
	/// Null when nothing is waiting to be resumed; ResumeSounds relies on that.
	/// </summary>
	private List<AudioSourceWrapper> _pausedSounds = null;

	public void PauseSounds()
	{
		PauseSounds(1);
	}

	public void PauseSounds(int fadeout)
	{
		if (_pausedSounds == null)
			_pausedSounds = new List<AudioSourceWrapper>();
		// Cleared on every call, so only the sources paused by the latest call get resumed.
		_pausedSounds.Clear();
		var audioSources = FindObjectsOfType(typeof(AudioSourceWrapper)) as AudioSourceWrapper[];
		foreach (AudioSourceWrapper source in audioSources)
		{
			// Sources already fading out are skipped, so ResumeSounds will not bring them back.
			if (source.Playing() && !source.Stopping())
			{
				source.Pause(fadeout);
				_pausedSounds.Add(source);
			}
		}
	}

	public void ResumeSounds()
	{
		if (_pausedSounds != null)
		{
			foreach (AudioSourceWrapper source in _pausedSounds)
			{
				// Always resumes with a 1-second fade-in, whatever fade-out was used to pause.
				source.Resume(1);
			}
			_pausedSounds.Clear();
			_pausedSounds = null;
		}
	}
	
	public void StartLowPass()
	{
		// Starts only when the cutoff is fully released and neither fade is running; a contusion
		// during an active effect is ignored.
		if (_lowPassFr==DEDAULT_LOW_PASS_FR && _lowPassFadeDirection == 0 && _intervalLowPassFadeDirection == 0)
		{
			_lowPassFadeDirection = -1;	
		}
	}
	
	public void StartIntervalLowPass()
	{
		// Cancels any contusion fade and takes over from the current _lowPassFr, with no automatic
		// release.
		_lowPassFadeDirection = 0;
		_intervalLowPassFadeDirection = -1;
	}
	
	public void StopIntervalLowPass()
	{
		// When the cutoff is already at the default, there is nothing to fade up, so the
		// directions are left alone.
		if (_lowPassFr != DEDAULT_LOW_PASS_FR)
		{
			_lowPassFadeDirection = 0;
			_intervalLowPassFadeDirection = 1;	
		}
	}

	public void TryToReloadAudioClips()
	{
		// Reloads only when the info cache is empty, for example after LowMemoryWarningNotify has
		// cleared it.
		if (_soundsInfoCache.Count == 0)
		{
			_soundsConfig = Utils.LoadXMLConfig("Sounds/Sounds.xml");
     		CacheSounds();
			_soundsConfig = null;
		}
	}
	
	private IEnumerator OnApplicationPause(bool pause)
	{
		if (pause)
		{
			PauseMusic(0);
		}
		else
		{
			// Resuming waits until the end of the frame, then fades the music back in over 1
			// second.
			yield return new WaitForEndOfFrame();
			ResumeMusic(1);
		}
	}
	
	public void LowMemoryWarningNotify()
	{
		// Unloads every cached clip and clears both caches. After this, GetSoundInformation
		// returns null for every id, so all play calls do nothing until TryToReloadAudioClips
		// runs.
		foreach (var soundName in _soundClipsCache.Keys)
		{
			var audioClips = _soundClipsCache[soundName];
			for (int i = 0; i < audioClips.Count; i++)
			{
				Resources.UnloadAsset(audioClips[i].clip);
			}	
		}
		_soundClipsCache.Clear();
		_soundsInfoCache.Clear();
	}
}
