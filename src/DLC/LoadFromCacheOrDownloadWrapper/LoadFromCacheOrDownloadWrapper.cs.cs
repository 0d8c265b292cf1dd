/*
 * Pairs a caller-supplied value with a pack-list load-from-cache-or-download operation and its
 * progress wrapper. Both constructors feed Init, and the first one resolves the packs that belong
 * to an entity id.
 */
using DynamicContent;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadFromCacheOrDownloadWrapper<T>
{
    public LoadFromCacheOrDownloadWrapper(string entityId, T data, Action<IPackListHandlerLoadFromCacheOrDownload> onFinish)
    {
        Init(AssetBundlePacksProvider.GetAllPacksForEntity(entityId), data, onFinish);
    }

    public LoadFromCacheOrDownloadWrapper(IList<string> packs, T data, Action<IPackListHandlerLoadFromCacheOrDownload> onFinish)
    {
        Init(packs, data, onFinish);
    }

    private void Init(IList<string> packs, T data, Action<IPackListHandlerLoadFromCacheOrDownload> onFinish)
    {
        this.data = data;
        // LoadFromCacheOrDownload is called here with onFinish, so the operation is set going
        // during construction.
        asyncFunc = DependencyRegistration.packListHandlerFactory(AssetBundlePacksProvider.GetPackUrlsForPacks(packs)).LoadFromCacheOrDownload(onFinish);
        // Built after asyncFunc because the progress wrapper is given that operation.
        progress = DependencyRegistration.packListHandlerProgressFactory(packs, asyncFunc);
    }

    public T data { get; private set; }
    public IPackListHandlerLoadFromCacheOrDownload asyncFunc { get; private set; }
    public IPackListHandlerProgressWrapper progress { get; private set; }
}
