/*
 * Shared static helpers for the bundle code: URL normalization, wrapping an operation's
 * enumerator, invoking multicast callbacks one at a time, recording the first exception, combining
 * several exceptions, and formatting ToString output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal {
    public static class Helper {
        public static string FixUrlToSupportWWW(string url) {
            if (url != null) {
                url = url.Replace('\\', '/');
                if (IS_PATH_SEPARATOR_BACKSLASH && url.ToLower().IndexOf("file://") == 0) {
                    var pathTail = url.Substring("file://".Length).Replace('/', '\\');
                    var pathHead = "file://" + pathTail + "#" + url;
                    url = pathHead;
                }                
            }
            return url;
        }

        /// <summary>
        /// Lazily exposes an operation's enumerator as an IEnumerable. A null operation gives an
        /// empty sequence, so callers can iterate without a null check.
        /// </summary>
        public static IEnumerable GetTestableEnumerable(IAsyncOperation asyncOperation) {
            if (asyncOperation != null) {
                var innerEnumerator = asyncOperation.GetEnumerator();
                while (innerEnumerator.MoveNext()) { yield return innerEnumerator.Current; }
            }
        }
        
        /// <summary>
        /// Calls each target of the multicast delegate separately, so one throwing subscriber does
        /// not stop the rest. Every exception from a subscriber is swallowed; only a null action
        /// throws.
        /// </summary>
        public static void IterateOverInvocationList<T>(this Action<T> action, T parameter) {
            if (action == null) { throw new ArgumentNullException("Action<T> is null"); } else {
                try {
                    foreach (Action<T> inlineAction in action.GetInvocationList()) {
                        try {
                            if (inlineAction != null) { inlineAction(parameter); } else {
                                throw new ArgumentNullException(string.Format("Action of type {0} is null", action.GetType().FullName));
                            }
                        } catch (Exception) { }
                    }
                } catch (Exception) { }
            }
        }

        /// <summary>
        /// The first error wins: e is stored only while no exception has been recorded.
        /// </summary>
        public static void RaiseException(ref Exception exception, Exception e) {
            if (exception == null) { exception = e; }
        }
        
        /// <summary>
        /// Numbers every entry, writes null entries as "null", and uses the first non-null entry as
        /// the inner exception. For example, [e1, null] gives a message listing [1] e1 and [2]
        /// null. If the sequence is empty or all null, nothing is recorded.
        /// </summary>
        public static void AggregateException(ref Exception exception, IEnumerable<Exception> innerExceptions) {
            var hasInnerException = false;
            Exception innerException = null;
            var i = 0;
            var stringBuilder = new System.Text.StringBuilder();
            foreach (var e in innerExceptions) {
                i++;
                stringBuilder.AppendLine();
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat("[{0}] ", i);
                if (e != null) {
                    stringBuilder.Append(e.ToString());
                    hasInnerException = true;
                    innerException = innerException ?? e;
                } else {
                    stringBuilder.Append("null");
                }
            }
            if (hasInnerException) {
                RaiseException(ref exception, new Exception("AggregateException." + stringBuilder.ToString(), innerException));
            }
        }

        /// <summary>
        /// Produces "TypeName (k1=v1, k2=v2)". Null or empty data gives only the type name, and a
        /// null instance gives an empty string.
        /// </summary>
        public static string DumpToString(object instance, IDictionary<string, object> data) {
            if (instance != null) {
                var result = new System.Text.StringBuilder(instance.GetType().Name);
                if (data != null) {
                    var isFirstTime = true;
                    foreach (var entry in data) {
                        if (isFirstTime) {
                            result.Append(' ');
                            result.Append('(');
                            isFirstTime = false;
                        } else {
                            result.Append(',');
                            result.Append(' ');
                        }
                        result.AppendFormat("{0}={1}", entry.Key, entry.Value);
                    }
                    if (!isFirstTime) { result.Append(')'); }
                }
                return result.ToString();
            } else { return string.Empty; }
        }

        public const float OPERATION_MIN_PROGRESS = 0f;
        public const float OPERATION_MAX_PROGRESS = 1f;
        public const int UNITY_CACHE_ASSET_BUNDLE_VERSION = 0;

        /// <summary>
        /// Computed once, when the type initializes, from the current directory at that moment.
        /// </summary>
        private static readonly bool IS_PATH_SEPARATOR_BACKSLASH = System.IO.Directory.GetCurrentDirectory().Contains("\\");
    }
}
