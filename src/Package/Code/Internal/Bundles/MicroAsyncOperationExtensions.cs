/*
 * Builds diagnostic strings for async operations by merging caller-supplied key/value pairs with
 * the operation's own state, then passing the map to Helper.DumpToString. The overloads that carry
 * a result add a "result" entry and then delegate to the IAsyncOperation overload. That overload
 * adds "isFinished" and, once the operation has finished, the exception's type name. A result
 * whose type lives in a Unity namespace is reduced to its type name before it is added.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal
{
    public static class MicroAsyncOperationExtensions
    {
        /// <summary>
        /// Returns an empty string for a null operation. The caller's pairs are copied into a fresh
        /// map, so the passed dictionary is only read. Because Add is used, a caller key of
        /// "isFinished", or of "exception" once the operation has finished, throws
        /// ArgumentException.
        /// </summary>
        public static string DumpToString(this AsyncOperations.IAsyncOperation operation, IDictionary<string, object> data)
        {
            if (operation != null)
            {
                var mapData = new Dictionary<string, object>();

                if (data != null)
                {
                    foreach (var item in data)
                    {
                        mapData.Add(item.Key, item.Value);
                    }
                }

                mapData.Add("isFinished", operation.isFinished);

                if (operation.isFinished)
                {
                    // Only the exception's type name is recorded, e.g.
                    // "AsyncOperationCancelledException", or null when the operation finished
                    // without one.
                    mapData.Add("exception", operation.exception != null ? operation.exception.GetType().Name : null);
                }

                return Helper.DumpToString(operation, mapData);
            }

            return string.Empty;
        }

        public static string DumpToString<OperationProgress>(this AsyncOperations.IAsyncAction<OperationProgress> operation, IDictionary<string, object> data)
        {
            // Progress is not included; this forwards straight to the IAsyncOperation overload.
            return DumpToString((AsyncOperations.IAsyncOperation)operation, data);
        }

        /// <summary>
        /// The result is added only after finishing; the IAsyncOperation overload then appends the
        /// finished flag and the exception. A caller key named "result" makes Add throw once the
        /// operation has finished.
        /// </summary>
        public static string DumpToString<OperationResult>(this AsyncOperations.IAsyncFunc<OperationResult> operation, IDictionary<string, object> data)
        {
            if (operation != null)
            {
                var mapData = new Dictionary<string, object>();

                if (data != null)
                {
                    foreach (var item in data)
                    {
                        mapData.Add(item.Key, item.Value);
                    }
                }

                if (operation.isFinished)
                {
                    mapData.Add("result", FilterResult(operation.result));
                }

                return DumpToString((AsyncOperations.IAsyncOperation)operation, mapData);
            }

            return string.Empty;
        }

        /// <summary>
        /// Same steps as the single-parameter IAsyncFunc overload; progress is not recorded.
        /// </summary>
        public static string DumpToString<OperationProgress, OperationResult>(this AsyncOperations.IAsyncFunc<OperationProgress, OperationResult> operation, IDictionary<string, object> data)
        {
            if (operation != null)
            {
                var mapData = new Dictionary<string, object>();

                if (data != null)
                {
                    foreach (var item in data)
                    {
                        mapData.Add(item.Key, item.Value);
                    }
                }

                if (operation.isFinished)
                {
                    mapData.Add("result", FilterResult(operation.result));
                }

                return DumpToString((AsyncOperations.IAsyncOperation)operation, mapData);
            }

            return string.Empty;
        }

        /// <summary>
        /// Replaces any instance whose type namespace contains "UnityEngine" or "UnityEditor" with
        /// just the type name, so an AssetBundle result becomes the string "AssetBundle". Other
        /// objects, and null, are returned unchanged.
        /// </summary>
        private static object FilterResult(object instance)
        {
            object result = null;

            if (instance != null)
            {
                var instanceType = instance.GetType();
                var assemblyName = instanceType.Namespace;

                if (assemblyName.Contains("UnityEngine") || assemblyName.Contains("UnityEditor"))
                {
                    result = instanceType.Name;
                }
                else
                {
                    result = instance;
                }
            }
            else
            {
                result = instance;
            }

            return result;
        }
    }
}
