/*
 * Base for actions that need per-frame work: Start subscribes the virtual Update to the
 * TimeManager singleton's OnUpdate event, and Release unsubscribes it only while that singleton
 * still exists.
 */
using UnityEngine;

public class ActionUpdatable : GameAction
{
    public ActionUpdatable() : base()
    {
    }

    public override void Start()
    {
        base.Start();

        SingletonSpawningMonoBehaviour<TimeManager>.Instance.OnUpdate += Update;
    }

    protected virtual void Update()
    { 
    }
    
    protected override void Release()
    {
        if(SingletonSpawningMonoBehaviour<TimeManager>.Exists)
        {
            SingletonSpawningMonoBehaviour<TimeManager>.Instance.OnUpdate -= Update;
        }
        
        base.Release();
    }
}
