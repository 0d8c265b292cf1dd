/*
 * Builds a level scene in one coroutine started from Start. It prespawns blockings and removes
 * cutscene sequencers, then makes sure the camera, effects, player and weapon roots exist. It
 * opens the HUD, prefetches AI, starts music and rendering, and announces that the level root is
 * ready. Most steps are followed by a WaitForDelay yield so the work spreads over frames while
 * Loading reads progress through a delegate. Static fields keep real-time durations, and OnDestroy
 * turns off the camera that initialization turned on.
 */
using System.Collections;
using UnityEngine;
using WellFired;

public class LevelCreator : InitializationMonoBehaviour
{
    /// <summary>
    /// Each field first holds a start timestamp and is then overwritten with elapsed seconds, so
    /// reading one mid-load gives a timestamp, not a duration.
    /// </summary>
    public static float
        _levelCreatorInitTime = 0,
        _missionAIPrefetchingTime = 0,
        _guiLoadTime = 0;

	protected override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		StartCoroutine(InitializationCoroutine());
	}
	
    /// <summary>
    /// Runs only when mission data is loaded and is called after AI prefetching; it sets every
    /// cover of every vantage point on every blocking to player ownership.
    /// </summary>
    void SetIndestructableCover()
    {
        if (LevelRoot.Instance.LoadedMissionData != null)
            foreach (IBlocking blocking in LevelRoot.Instance.Blockings)
                foreach (var point in blocking.GetPointsController().VantagePoints)
                    foreach (var cover in point.Covers)
                        cover.TypeOwner = AIDestructionBehaviour.OwnerType.Player;
    }

    /// <summary>
    /// If Blockings is null the loop is skipped, but sequencers are still destroyed.
    /// </summary>
    IEnumerator PrespawnAndHideCutscenes()
    {
        if (LevelRoot.Instance.Blockings != null)
		{
			int i = 0;
            // Handles one blocking per frame, so a level with 12 blockings spends 12 frames here.
            while (i < LevelRoot.Instance.Blockings.Length)
            {
                LevelRoot.Instance.Blockings[i].HideCutscenes();
                LevelRoot.Instance.Blockings[i].Prespawn();
                yield return null;
				++i;
            }
		}
        
		// не грузим кат-сцены
        USSequencer[] sequensers = FindObjectsOfType<USSequencer>();
        // Runs after every blocking has hidden its cutscenes, and removes each sequencer's whole
        // game object.
        foreach (var sequenser in sequensers)
            LevelBuilderUtility.DestroySafe(sequenser.gameObject);
	}

	public IEnumerator InitializationCoroutine()
	{
        _levelCreatorInitTime = Time.realtimeSinceStartup;

		// Set before the first yield so Loading can poll progress for the entire coroutine.
		Loading.GetInitializationProgressDelegate = GetInitializationProgress;

		yield return StartCoroutine(WaitForDelay());

        yield return StartCoroutine(PrespawnAndHideCutscenes());

        MainSingleton.NUI.UnloadUIAtlases();

		yield return StartCoroutine(WaitForDelay());

        // When the root has to be created, the coroutine waits once more before Init is called on
        // it.
        if (!SingletonMonoBehaviour<CameraRoot>.Exists)
		{
            Utils.Helper_InstantiateIfNotPresent<CameraRoot>();
			yield return StartCoroutine(WaitForDelay());
		}
		// Enabled here and disabled again in OnDestroy.
		CameraRoot.UnityCamera.enabled = true;

		SingletonMonoBehaviour<CameraRoot>.Instance.Init();

        if (!SingletonMonoBehaviour<EffectsRoot>.Exists)
		{
            Utils.Helper_InstantiateIfNotPresent<EffectsRoot>();
			yield return StartCoroutine(WaitForDelay());
		}

        // Measures only the synchronous OpenHudScreen call.
        _guiLoadTime = Time.realtimeSinceStartup;

        MainSingleton.NUI.OpenHudScreen();

        _guiLoadTime = Time.realtimeSinceStartup - _guiLoadTime;

		yield return StartCoroutine(WaitForDelay());

        if (!SingletonMonoBehaviour<PlayerRoot>.Exists)
		{
            Utils.Helper_InstantiateIfNotPresent<PlayerRoot>();
			yield return StartCoroutine(WaitForDelay());
		}
		// Armor is organized before Init is called on the player root.
		SingletonMonoBehaviour<PlayerRoot>.Instance.OrganizeEquippedArmor();
        SingletonMonoBehaviour<PlayerRoot>.Instance.Init();

        if (!SingletonMonoBehaviour<PlayerWeaponRoot>.Exists)
            Utils.Helper_InstantiateIfNotPresent<PlayerWeaponRoot>();

		PlayerBehaviourTrigger.SetPlayerBehaviour("TriggerPlayerBehaviour");
		yield return StartCoroutine(WaitForDelay());

        _missionAIPrefetchingTime = Time.realtimeSinceStartup;

		// Passes the level root and a null second argument; its elapsed time goes into
		// _missionAIPrefetchingTime.
		yield return StartCoroutine(AIPrefetcher.Prefetch(SingletonMonoBehaviour<LevelRoot>.Instance, null));

        _missionAIPrefetchingTime = Time.realtimeSinceStartup - _missionAIPrefetchingTime;

        SetIndestructableCover();		

		yield return StartCoroutine(WaitForDelay());


        if (LevelRoot.Instance.LoadedMissionData != null)
            MainSingleton.SoundManager.PlayMusic(LevelRoot.Instance.LoadedMissionData.MusicTheme);

		yield return StartCoroutine(WaitForDelay());

        if( !RenderManager.Exists )
        {
            RenderManager.CreateRenderManager();
        }

        if( SingletonMonoBehaviour<SuperBullet>.Exists)
        {
            SuperBullet.RenderToCubemap();
        }

		yield return StartCoroutine(WaitForDelay());

        GameMessenger.Send(GameMessenger.Messages.Init_LevelRootReady);
        
        // Gameplay-start sequence is launched here only when no Loading singleton exists.
        if (!SingletonSpawningMonoBehaviour<Loading>.Exists)
			StartCoroutine(SetGameplayStarted());

		IgnoreLayersCollision();

	    if (!TutorialRoot.IsMainCompleted() && GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("LOADING_1"))
	        GameAnalytics.TutorialStepCompleted("LOADING_1"); // loading completed


        // Taken before the mission timer and collider pass, so neither is counted.
        _levelCreatorInitTime = Time.realtimeSinceStartup - _levelCreatorInitTime;

        if (LevelRoot.Instance.LoadedMissionData != null && LevelRoot.Instance.LoadedMissionData.MissionLimitTime > 0)
        {
            var missionTimer = gameObject.AddComponent<MissionTimer>();
            float timeLimit = SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.MissionLimitTime;

            int timeBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.TIMER_BONUS);

            // The cast keeps the division from truncating: a 300-second limit with bonus 20 gives
            // 300 * 1.2 = 360 seconds.
            if (timeBonus > 0)
                timeLimit *= (1 + (float)timeBonus / 100);

            missionTimer.Init(timeLimit);
        }

        yield return StartCoroutine(EnableMeshColliders());
	}

    /// <summary>
    /// Yields one frame after each third collider it enables; already enabled colliders are not
    /// counted, so 7 disabled ones cause yields after the 3rd and 6th.
    /// </summary>
    IEnumerator EnableMeshColliders()
    {
        var meshColliders = FindObjectsOfType(typeof(MeshCollider));

        if (meshColliders.Length > 0)
        {
            int disabledCount = 0;
            int i = 0;
            while (i < meshColliders.Length)
            {
                var meshCollider = meshColliders[i] as MeshCollider;

                if (null != meshCollider && !meshCollider.enabled)
                {
                    disabledCount++;
                    meshCollider.enabled = true;

                    if (disabledCount % 3 == 0)
                        yield return null;
                }
                ++i;
            }
        }
    }

    /// <summary>
    /// These pairs are global Physics settings and stay in effect after this object is destroyed.
    /// </summary>
    void IgnoreLayersCollision()
    {
        Physics.IgnoreLayerCollision(Const.DefaultLayer, Const.WaterLayer);
        Physics.IgnoreLayerCollision(Const.EnemyLayer, Const.EnemyLayer);
        Physics.IgnoreLayerCollision(Const.EnemyLayer, Const.WaterLayer);
        Physics.IgnoreLayerCollision(Const.EnemyLayer, Const.TaggingLayer);
        Physics.IgnoreLayerCollision(Const.EnemyLayer, Const.EnemyTankLayer);
        Physics.IgnoreLayerCollision(Const.EnemyTankLayer, Const.EnemyTankLayer);
        Physics.IgnoreLayerCollision(Const.EnemyTankLayer, Const.DestructibleObjectLayer);
        Physics.IgnoreLayerCollision(Const.PlayerLayer, Const.PlayerLayer);
        Physics.IgnoreLayerCollision(Const.AllyLayer, Const.PlayerLayer);
        Physics.IgnoreLayerCollision(Const.AllyLayer, Const.TaggingLayer);
        Physics.IgnoreLayerCollision(Const.PlayerLayer, Const.TaggingLayer);
		Physics.IgnoreLayerCollision(Const.DefaultLayer, Const.TaggingLayer);
		Physics.IgnoreLayerCollision(Const.EnemyLayer, LayerMask.NameToLayer("medium_decoration"));
    }

	/// <summary>
	/// After a 0.01-second wait, chains callbacks: ambient sound, dialog, then the 3D objective,
	/// and only then sends LoadingDoTap.
	/// </summary>
	IEnumerator SetGameplayStarted()
	{
		yield return new WaitForSeconds(0.01f);

        if (LevelRoot.Instance.LoadedMissionData != null)
            MainSingleton.SoundManager.PlayAmbient(LevelRoot.Instance.LoadedMissionData.AmbientTheme);

        Storyline.ShowDialog(LevelRoot.Instance.LoadedMissionData, () =>
        {
            Storyline.Show3DObjective(LevelRoot.Instance.LoadedMissionData, () =>
            {
                GameMessenger.Send(GameMessenger.Messages.LoadingDoTap);
            });
        });
	}

    /// <summary>
    /// Checks Exists so that destruction does not touch a camera root that is already gone.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (CameraRoot.Exists)
            CameraRoot.UnityCamera.enabled = false;
    }
}
