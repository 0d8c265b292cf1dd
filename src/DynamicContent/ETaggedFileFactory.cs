/*
 * Creates a tagged file whose tag path is the local path plus ".tag", using the registered
 * factories.
 */
using Zenmetor.AsyncOperations.Coroutines;

namespace DynamicContent
{
    public static class ETaggedFileFactory
    {
        public static IETaggedFile Produce(string url, string localPath)
        {
            return new ETaggedFile(url, localPath, localPath + ".tag", DependencyRegistration.etaggedCheckFactory, DependencyRegistration.etaggedDownloadFactory);
        }
    }
}
