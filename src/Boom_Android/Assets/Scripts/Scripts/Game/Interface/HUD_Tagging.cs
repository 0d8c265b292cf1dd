/*
 * Tracks which enemies have a HUD tag marker and whether each is detected, meaning shown with its
 * real info, or still shown as unknown. AddEnemyTagging binds an enemy to a tag, reusing a free
 * tag from the pool or instantiating one from the prefab, and ClearEnemyTag unbinds it and returns
 * the tag to the pool. EnemyTaggingUpdate runs per call: it accumulates aiming time for enemies in
 * the current weapon's target list, marks them detected once that time reaches _taggingTimeout,
 * hides undetected tags of enemies no longer targeted, and repositions selected tags.
 * SetEnemyTargetData fills the target name and info for a detected target. A level tagging type of
 * NONE turns most operations into no-ops.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_Tagging
{
	/// <summary>
	/// Enemy to the tag currently bound to it, with keys compared through AIBehaviourCompared.
	/// </summary>
	private readonly Dictionary<AIBehaviour, HUD_EnemyTag> _enemiesTagsDictionary =
		new Dictionary<AIBehaviour, HUD_EnemyTag>( new AIBehaviour.AIBehaviourCompared() );
	/// <summary>
	/// Enemy to its detected flag; a missing key reads as false through TryGetValue.
	/// </summary>
	private readonly Dictionary<AIBehaviour, bool> _enemiesDetected =
		new Dictionary<AIBehaviour, bool>( new AIBehaviour.AIBehaviourCompared() );
	/// <summary>
	/// Aiming records for targeted enemies; the used flag marks which were seen during the current
	/// update so the rest can be dropped.
	/// </summary>
	private readonly List<TargetAiming> _aimingTargets = new List<TargetAiming>();
	/// <summary>
	/// Pool of tag instances created here: true means free for reuse, false means bound to an
	/// enemy.
	/// </summary>
	private readonly Dictionary<HUD_EnemyTag, bool> _enemiesTags = new Dictionary<HUD_EnemyTag, bool>();
	
	private bool _showTargetInfo;
	private string _targetName;
	private string _targetInfo;

	/// <summary>
	/// Seconds of accumulated aiming before an enemy counts as detected; also given as the timeout
	/// of the unknown-enemy tag info.
	/// </summary>
	private float _taggingTimeout = 1f;

	public bool ShowTargetInfo
	{
		get { return _showTargetInfo; }
	}

	public string TargetName
	{
		get { return _targetName; }
	}

	public string TargetInfo
	{
		get { return _targetInfo; }
	}
	
	/// <summary>
	/// Under SHOW_SPECIAL_TARGET a non-special target clears the info flag; a target that exists
	/// but is not yet detected leaves the flag and strings as they were. The next
	/// EnemyTaggingUpdate resets the flag to false.
	/// </summary>
	public void SetEnemyTargetData( bool targetChanged )
	{
		TaggingType taggingType = LevelRoot.CurrentBlocking.GetParameters().TaggingType;
		
		if ( taggingType == TaggingType.NONE )
		{
			return;
		}
		
		if ( taggingType == TaggingType.SHOW_SPECIAL_TARGET )
		{
			if ( PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget && 
				!PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget.IsSpecialTarget() )
			{
				_showTargetInfo = false;
				return;
			}
		}
		
		if ( PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget )
		{
			bool targetDetected;
			// Leaves targetDetected false for an enemy never detected.
			_enemiesDetected.TryGetValue( PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget, out targetDetected );
		
			if ( targetDetected )
			{
				_showTargetInfo = true;
				_targetName = Zenmetor.Localization.Strings.GetString ( PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget.GetTargetName());
				_targetInfo = Zenmetor.Localization.Strings.GetString ( PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget.GetTargetInfo() );
			}
		}
		else
		{
			_showTargetInfo = false;
		}
	}

	private void NewEnemyTagUpdate( HUD_Controller hudController, TaggingType tagType )
	{
		// When the controller reports tagging off for this type, no aiming time accumulates this
		// update.
		if (hudController.DontTaggingByTypeTagging (tagType))
		{
			return;
		}
		
		if ( PlayerWeaponRoot.CurrentWeaponBehaviour.AllEnemyTargets == null ||
			PlayerWeaponRoot.CurrentWeaponBehaviour.AllEnemyTargets.Count == 0 )
		{
			return;
		}

		for ( int i = 0; i < PlayerWeaponRoot.CurrentWeaponBehaviour.AllEnemyTargets.Count; ++i ) {
			AIBehaviour aiBeh = PlayerWeaponRoot.CurrentWeaponBehaviour.AllEnemyTargets[i];
			if ( aiBeh == null )
				continue;
			TargetAiming amTrg = _aimingTargets.Find( trg => trg.target == aiBeh );
			// A newly seen enemy only gets a record here; time starts accumulating on a later
			// update while it is still targeted.
			if ( amTrg == null )
			{
				_aimingTargets.Add( new TargetAiming( aiBeh ) );
			}
			else
			{
				amTrg.timeout += TimeManager.DeltaTimeScaled;
				amTrg.used = true;

				bool detected = false;
				_enemiesDetected.TryGetValue( amTrg.target, out detected );
				bool showTagging = false;
				// Detection happens once: for example, a record at 0.5 s that gains 0.25 s per
				// update crosses 1 s two updates later, and from then on the stored flag stays
				// true.
				if ( amTrg.timeout >= _taggingTimeout && !detected )
				{
					_enemiesDetected[ amTrg.target ] = true;
					showTagging = true;
				}

				// showTagging is true only on the update of detection; later calls pass false, but
				// ShowEnemyTagging still reads the stored flag, so detected info persists.
				ShowEnemyTagging( hudController, amTrg.target, showTagging, false );
			}
		}
	}
	
	public void EnemyTaggingUpdate( HUD_Controller hudController )
	{
		TaggingType taggingType = hudController.GetCurrentBlocking().GetParameters().TaggingType;
		
		if ( taggingType == TaggingType.NONE )
		{
			return;
		}

		NewEnemyTagUpdate( hudController, taggingType );

		// Records not marked during this update belong to enemies no longer targeted and are
		// dropped, so their aiming time restarts from a new record; the remaining flags are
		// cleared for the next update.
		_aimingTargets.RemoveAll( trgAim => !trgAim.used );
		_aimingTargets.ForEach( trgAim =>
							   {
          trgAim.used = false;
                               } );

		foreach (KeyValuePair<AIBehaviour, HUD_EnemyTag> pair in _enemiesTagsDictionary)
		{
			if (pair.Equals(null) || pair.Key == null || pair.Value == null)
			{
                continue;
			}

			// Only undetected enemies lose their tag here; a detected enemy keeps its tag even
			// when it is no longer targeted.
			if (hudController.DontTaggingByTypeTagging (taggingType) ||
                (PlayerWeaponRoot.CurrentWeaponBehaviour &&
                PlayerWeaponRoot.CurrentWeaponBehaviour.AllEnemyTargets.Find(trg => trg == pair.Key) == null) )
            {
                bool detected = false;
                _enemiesDetected.TryGetValue( pair.Key, out detected );
                if ( !detected )
                {
                    HideEnemyTagging(hudController, pair.Key);
                    continue;
                }
            }

            
			// Only selected tags follow their enemy's hint position each update.
			if (!pair.Value.GetSelected())
			{
				continue;
			}
			
			Vector3 tagPos = pair.Key.GetHintPosition();
			pair.Value.SetPosition(tagPos, hudController.BarUp, hudController.TaggingUp);
		}
		
		_showTargetInfo = false;
	}

	/// <summary>
	/// Marks every bound enemy detected and shows its tag selected, skipping the aiming delay.
	/// </summary>
	public void ShowEnemiesTagging( HUD_Controller hudController )
	{
		foreach ( KeyValuePair<AIBehaviour, HUD_EnemyTag> enemyTagging in _enemiesTagsDictionary )
		{
			_enemiesDetected[ enemyTagging.Key ] = true;
			ShowEnemyTagging( hudController, enemyTagging.Key, true, true );
		}
	} 

	/// <summary>
	/// det forces detected info for this call without writing the stored flag; otherwise the stored
	/// flag decides between detected info and unknown info with the tagging timeout.
	/// </summary>
	public void ShowEnemyTagging( HUD_Controller hudController, AIBehaviour aiBehaviour, bool det, bool forceSelected )
	{
		HUD_EnemyTag enemyTag = null;
		if ( _enemiesTagsDictionary.TryGetValue( aiBehaviour, out enemyTag ) )
		{
			Vector3 tagPos = aiBehaviour.GetHintPosition();
			bool selected = false;
			// The tag is selected when its enemy is in the weapon's current target list.
			if ( PlayerWeaponRoot.CurrentWeaponBehaviour != null )
			{
				selected = PlayerWeaponRoot.CurrentWeaponBehaviour.AllEnemyTargets.Find(
				trg => trg == aiBehaviour ) != null;
			}
			EnemyTaggingInfo info = EnemyTaggingInfo.UnknownEnemy();
			info.timeout = _taggingTimeout;

			bool detected = false;
			_enemiesDetected.TryGetValue( aiBehaviour, out detected );
			
			
			if ( det || detected )
			{
				info = DetectTaggingInfo( aiBehaviour.enemyTargetType );
				ShowEnemyTagging( hudController, enemyTag, info, tagPos, selected || forceSelected );
			}
			else if ( !detected )
			{
				ShowEnemyTagging( hudController, enemyTag, info, tagPos, selected || forceSelected );
			}
		}
	}

	/// <summary>
	/// Applies selection, position and info to the tag, then sets its button state with false where
	/// the hide path passes true.
	/// </summary>
	private static void ShowEnemyTagging( HUD_Controller hudController, HUD_EnemyTag enemyTag, EnemyTaggingInfo taggingInfo, Vector3 position, bool selected )
	{
		enemyTag.SetSelected( selected );
		enemyTag.SetPosition( position, hudController.BarUp, hudController.TaggingUp );
		enemyTag.SetTagInfo( taggingInfo );
		hudController.SetStateButton( enemyTag, false, false );
	}

	private void HideEnemyTagging( HUD_Controller hudController, AIBehaviour aiBehaviour )
	{
		HUD_EnemyTag enemyTag = null;
		if ( _enemiesTagsDictionary.TryGetValue( aiBehaviour, out enemyTag ) ) 
		{
			HideEnemyTagging( hudController, enemyTag );
		}
	}

	/// <summary>
	/// Sets the button state with true, deselects the tag and resets its animation; the tag stays
	/// in the pool.
	/// </summary>
	private static void HideEnemyTagging( HUD_Controller hudController, HUD_EnemyTag enemyTag )
	{
		hudController.SetStateButton( enemyTag, true, false );
		enemyTag.SetSelected( false );
		enemyTag.ResetAnim();
	}

	/// <summary>
	/// True as soon as the enemy has a bound tag, even before detection; IsTagged additionally
	/// requires the detected flag.
	/// </summary>
	public bool IsWillBeTagged( AIBehaviour aiBehaviour )
	{
		TaggingType taggingType = LevelRoot.CurrentBlocking.GetParameters().TaggingType;
		
		if ( taggingType == TaggingType.NONE )
		{
			return false;
		}
		
		return _enemiesTagsDictionary != null && _enemiesTagsDictionary.ContainsKey( aiBehaviour );
	}

	public bool IsTagged( AIBehaviour aiBehaviour )
	{
		TaggingType taggingType = LevelRoot.CurrentBlocking.GetParameters().TaggingType;
		
		if ( taggingType == TaggingType.NONE )
		{
			return false;
		}
		
		return ( _enemiesDetected != null &&
		        _enemiesDetected.ContainsKey( aiBehaviour ) &&
		        _enemiesDetected[ aiBehaviour ] );
	}

	/// <summary>
	/// Does nothing under NONE, after the level is finished, for non-special enemies under
	/// SHOW_SPECIAL_TARGET, for an enemy that already has a tag, or for allies.
	/// </summary>
	public void AddEnemyTagging( HUD_Controller hudController, AIBehaviour aiBehaviour )
	{
		TaggingType taggingType = LevelRoot.CurrentBlocking.GetParameters().TaggingType;
		
		if ( taggingType == TaggingType.NONE || WinLoseConditionChecker.IsLevelFinished )
		{
			return;
		}
		
		if ( taggingType == TaggingType.SHOW_SPECIAL_TARGET && !aiBehaviour.IsSpecialTarget() )
		{
			return;
		}

		if ( _enemiesTagsDictionary.ContainsKey( aiBehaviour ) )
		{
			return;
		}
		
		if (aiBehaviour.Ally)
		{
			return;
		}

		HUD_EnemyTag taggedEnemy = null;
		// Takes the first free tag found in the pool, if any.
		foreach ( KeyValuePair<HUD_EnemyTag, bool> item in _enemiesTags )
		{
			if ( item.Value )
			{
				taggedEnemy = item.Key;
				break;
			}
		}

		if ( taggedEnemy != null )
		{
			_enemiesTags[ taggedEnemy ] = false;
		}
		else
		{
			taggedEnemy = Object.Instantiate( hudController.HUDEnemyTaggingPrefab ) as HUD_EnemyTag;
			taggedEnemy.name = taggedEnemy.name + " - " + (hudController.EnemiesHealthBars.GetEnemiesHealthBarsCount() + 1);
			taggedEnemy.transform.parent = hudController.ScreenCenterTransform;
			taggedEnemy.transform.localPosition = Vector3.zero;
			taggedEnemy.transform.localScale = Vector3.one;
			taggedEnemy.transform.localRotation = Quaternion.identity;

			// A new tag enters the pool already bound and starts hidden, like a reused one.
			_enemiesTags.Add( taggedEnemy, false );

			HideEnemyTagging( hudController, taggedEnemy );
		}

		if ( taggedEnemy != null )
		{
			_enemiesTagsDictionary.Add( aiBehaviour, taggedEnemy );

			// Under SHOW_SPECIAL_TARGET special targets are detected and shown at once instead of
			// after the aiming delay.
			if ( taggingType == TaggingType.SHOW_SPECIAL_TARGET && aiBehaviour.IsSpecialTarget() )
			{
				_enemiesDetected[ aiBehaviour ] = true;
				ShowEnemyTagging( hudController, aiBehaviour, true, true );
			}
		}
	}
	
	/// <summary>
	/// Applies the same type and special-target filters as AddEnemyTagging, then frees the bound
	/// tag and forgets the detected flag, so a later add starts undetected.
	/// </summary>
	public void ClearEnemyTag( HUD_Controller hudController, AIBehaviour aiBehaviour )
	{
        if (hudController == null || hudController.GetCurrentBlocking() == null || hudController.GetCurrentBlocking().GetParameters() == null)
        {
            return;
        }
        
        TaggingType taggingType = hudController.GetCurrentBlocking().GetParameters().TaggingType;

		if ( taggingType == TaggingType.NONE )
		{
			return;
		}
		
		if ( taggingType == TaggingType.SHOW_SPECIAL_TARGET && !aiBehaviour.IsSpecialTarget() )
		{
			return;
		}
		
		if ( !aiBehaviour.Ally )
		{
			HUD_EnemyTag taggedEnemy = null;
			if ( _enemiesTagsDictionary.TryGetValue( aiBehaviour, out taggedEnemy ) )
			{
				_enemiesTagsDictionary.Remove( aiBehaviour );
				_enemiesDetected.Remove( aiBehaviour );
				_enemiesTags[ taggedEnemy ] = true;
				HideEnemyTagging( hudController, taggedEnemy );
			}
		}
	}
	
	/// <summary>
	/// Hides every pooled tag, then Clear drops all state, so later adds instantiate fresh tags
	/// instead of reusing these.
	/// </summary>
	public void ClearAllEnemyTags( HUD_Controller hudController )
	{
		foreach ( HUD_EnemyTag enemyTag in _enemiesTags.Keys )
		{
			HideEnemyTagging( hudController, enemyTag );
		}
		
		Clear();
	}
	
	/// <summary>
	/// Unlike ClearAllEnemyTags, this hides tags through their Visibility state rather than the
	/// button state.
	/// </summary>
	public void HideEnemyTags()
	{
		foreach ( KeyValuePair<HUD_EnemyTag, bool> item in _enemiesTags )
		{
			HUD_EnemyTag enemyTag = item.Key;
			if ( enemyTag )
			{
				enemyTag.Visibility = EHUDElementState.Hidden;
			}
		}
		
		Clear();
	}
	
	public void Clear()
	{
		_enemiesTagsDictionary.Clear();
		_enemiesTags.Clear();
		_enemiesDetected.Clear();
		_aimingTargets.Clear();
	}

	/// <summary>
	/// Special and running targets get special info, common targets normal info, and any other type
	/// unknown info.
	/// </summary>
	private static EnemyTaggingInfo DetectTaggingInfo( EnemyTargetType enemyTargetType )
	{
		TaggingType taggingType = LevelRoot.CurrentBlocking.GetParameters().TaggingType;
		
		switch ( enemyTargetType )
		{
		case EnemyTargetType.SPECIAL_TARGET:
		case EnemyTargetType.RUNNING_TARGET:
		{
			return EnemyTaggingInfo.SpecialEnemy( taggingType );
		}
		case EnemyTargetType.COMMON_TARGET:
		{
			return EnemyTaggingInfo.NormalEnemy( taggingType );
		}
		default:
		{
			return EnemyTaggingInfo.UnknownEnemy();
		}
		}
	}
}
