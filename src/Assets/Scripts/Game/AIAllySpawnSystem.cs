/*
 * Spawns human allies at the current blocking's ally fire points each time a blocking starts. The
 * allies are kept in the static AlliesHuman list, which parked allies leave. The list is rebuilt
 * on every spawn pass and set to null when this component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIAllySpawnSystem : MonoBehaviour
{
    /// <summary>
    /// Read only when a blocking starts, so turning it off stops new spawn passes but not one
    /// already running.
    /// </summary>
    public static bool AlliesEnabled = true;

    public static List<AIBehaviour> AlliesHuman;
    
    void Awake()
    {
        GameMessenger.Subscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
    }

    void OnDestroy()
    {
        AlliesHuman = null;
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
    }

    void OnAIParked(AIBehaviour destroyedAI)
    {
        if (destroyedAI != null && destroyedAI.Ally)
        {
            AlliesHuman.Remove(destroyedAI);
        }
    }

    public void OnCurrentBlockingStarted()
    {
        if (AlliesEnabled)
        {
            StartCoroutine(SpawnImpl(LevelRoot.CurrentBlocking, 0.2f, 0.1f));
        }
    }

    private IEnumerator SpawnImpl(IBlocking blocking, float delay, float interval)
    {
        if (delay > 0.01f)
        {
            yield return new WaitForSeconds(delay);
        }
        // With a delay of 0.2, the pass starts after 0.2 seconds plus one physics step.
        yield return new WaitForFixedUpdate();

        EnemySetting request = new EnemySetting();
        request.EnemyID = "AllyStandard";

        var allyFirepoints = blocking.GetPointsController().FirePoints.FindAll(fp => fp.Ally);

        // A new list replaces the previous one, so allies from an earlier pass are no longer
        // tracked in it.
        AlliesHuman = new List<AIBehaviour>();
        foreach (var fp in allyFirepoints)
        {
            AIBehaviour newAlly = AIFactory.Spawn(request.EnemyID);
            if (newAlly)
            {
                var humanBeh = newAlly as AIHumanBehaviour_Wrapper;
                if (humanBeh != null)
                {
                    // Each human ally gets its own AIAllySpawner component, added to this object
                    // and tied to one fire point.
                    var spawner = gameObject.AddComponent<AIAllySpawner>();
                    spawner.Init(fp);
                    humanBeh.OnSpawn(blocking, spawner, request, false);
                }
                AlliesHuman.Add(newAlly);
                // Successful spawns are spaced by the interval plus one fixed update; a failed
                // spawn adds no wait.
                if (interval > 0.01f)
                {
                    yield return new WaitForSeconds(interval);
                }
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
