/*
 * Loads the asset bundle packs for one entity. Create collects the entity's URLs, builds a pack
 * list handler from them, and wraps its LoadFromCacheOrDownload as the listener's operation
 * factory; StartOperation must then be called to begin. On finish, Handler_OnFinish unsubscribes
 * itself and calls the success callback only when no exception was recorded. Unhandle detaches a
 * loader's callbacks and clears the caller's reference.
 */
using DynamicContent;
using Zenmetor.AsyncOperations;
using System;
using System.Collections.Generic;

public class EntityLoader : AsyncOperationListener<IPackListHandlerLoadFromCacheOrDownload>
{
	public string entityId
	{
		get;
		private set;
	}

	public object data
	{
		get;
		private set;
	}

	private Action<EntityLoader> onSuccess;

	private EntityLoader(Func<Action<IPackListHandlerLoadFromCacheOrDownload>, IPackListHandlerLoadFromCacheOrDownload> operationFactory)
		: base(operationFactory)
	{
	}

	private void Handler_OnFinish(object listener)
	{
		EntityLoader obj = listener as EntityLoader;
		obj.onFinish -= this.Handler_OnFinish;

		// wrappedOperation is assigned only after the factory call returns, so a completion raised
		// during that call sees null here and counts as success.
		if (obj.wrappedOperation == null || obj.wrappedOperation.exception == null)
		{
			LangUtils.InvokeEvent(this.onSuccess, obj);
		}
	}

	public static EntityLoader Create(string entityId, object data, Action<EntityLoader> handler_OnSuccess)
	{
		EntityLoader entityLoader = null;
		IList<string> allUrlsForEntity = AssetBundlePacksProvider.GetAllUrlsForEntity(entityId);
		IPackListHandler packListHandler = DependencyRegistration.packListHandlerFactory(allUrlsForEntity);
		entityLoader = new EntityLoader(packListHandler.LoadFromCacheOrDownload);
		entityLoader.data = data;
		entityLoader.entityId = entityId;

		if (handler_OnSuccess != null)
		{
			entityLoader.onFinish += entityLoader.Handler_OnFinish;
			entityLoader.onSuccess = handler_OnSuccess;
		}

		return entityLoader;
	}

	public T GetData<T>() where T : class
	{
		return (this.data as T);
	}

	public static void Unhandle(ref EntityLoader entityLoader)
	{
		if (entityLoader != null)
		{
			entityLoader.onSuccess = null;
			entityLoader.onFinish -= entityLoader.Handler_OnFinish;
			entityLoader = null;
		}
	}
}
