/*
 * Keeps at most one running entity loader per entity id and raises onSuccess when one finishes
 * without an exception. StartOperation creates, registers and starts a loader. The loader's
 * onFinish handler takes it out of the pool before reporting. UnHandle detaches every loader and
 * the caller's success handler at teardown.
 */
using Zenmetor;
using System;
using System.Collections.Generic;

public class EntityLoadersPool
{
    private List<EntityLoader> _pool = new List<EntityLoader>();
    
    public event Action<EntityLoader> onSuccess;
    
    public void StartOperation(string entityId, object data)
    {
        // A second request for an id that is still in the pool is ignored, and its data is
        // dropped.
        var loaderFromPool = _pool.Find(l => l.entityId == entityId);
        
        if (loaderFromPool == null)
        {
            var entityLoader = EntityLoader.Create(entityId, data, null);
            
            _pool.Add(entityLoader);
            entityLoader.onFinish += Handle_ListenerOnFinish;
            entityLoader.StartOperation();
        }
    }

    private void Handle_ListenerOnFinish(object listener)
    {
        var entityListener = listener as EntityLoader;

        // Removal comes first, so a success handler can start the same id again.
        UnHandleListener(entityListener);

        if (entityListener.wrappedOperation.exception == null)
        {
            LangUtils.InvokeEvent(onSuccess, entityListener);
        }
    }
    
    private void UnHandleListener(EntityLoader entityListener)
    {
        entityListener.onFinish -= Handle_ListenerOnFinish;
        _pool.Remove(entityListener);
    }

    private void UnHandleAllListeners()
    {
        _pool.ForEach(l => 
        {
            l.onFinish -= Handle_ListenerOnFinish;
        });
        
        _pool.Clear();
    }
    
    /// <summary>
    /// Takes the pool by ref so the caller's field ends up null. Loaders are only unsubscribed
    /// here, not stopped.
    /// </summary>
    public static void UnHandle(ref EntityLoadersPool pool, Action<EntityLoader> handler_OnSuccess)
    {
        if (pool != null)
        {
            pool.UnHandleAllListeners();
            
            if (handler_OnSuccess != null)
            {
                pool.onSuccess -= handler_OnSuccess;
            }

            pool = null;
        }
    }
}
