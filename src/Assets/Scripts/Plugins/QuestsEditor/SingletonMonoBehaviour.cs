using System;
using UnityEngine;

/// <summary>
/// Class SingletonMonoBehaviour.
/// This class ensures that there is a unique instance of class T.
/// The class <code>SingletonMonoBehaviour</code> ensures that there is a unique instance of class T and provides
/// a static property <code>Instance</code> to get it.
/// The instance should be created manually, by assigning it as a component of a <code>GameObject</code>, to enable the
/// instance to be initialized through the Inspector.
/// If a second instance is created, its <code>Awake</code> method throws <code>InvalidOperationException</code>.
/// </summary>
/// <typeparam name="T">Generic type of the singleton MonoBehaviour</typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private class Logger : LoggerSingleton<SingletonMonoBehaviour<T>.Logger>
    {
        public Logger()
        {
            SetLoggerName("App.SingletonMonoBehaviour");
        }
    }

    private static SingletonMonoBehaviour<T> _uniqueInstance;

    /// <summary>
    /// Gets the unique instance of class T.
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            return (T)((object)SingletonMonoBehaviour<T>._uniqueInstance);
        }
    }

    /// <summary>
    /// Gets a value indicating whether an instance is created.
    /// </summary>
    /// <returns><c>true</c> if instance is created <c>false</c> otherwise.</returns>
    public static bool Exists { get; private set; }

    /// <summary>
    /// The first Awake registers the instance, and a repeated Awake on that same instance does
    /// nothing. Any other instance throws, which leaves the registered one in place.
    /// </summary>
    protected virtual void Awake()
    {
        if (SingletonMonoBehaviour<T>._uniqueInstance == null)
        {
            SingletonMonoBehaviour<T>._uniqueInstance = this;
            SingletonMonoBehaviour<T>.Exists = true;
        }
        else if (SingletonMonoBehaviour<T>._uniqueInstance != this)
        {
            throw new InvalidOperationException("Cannot have two instances of a SingletonMonoBehaviour : " + typeof(T).ToString() + ".");
        }
    }

    /// <summary>
    /// Only the registered instance clears the static state. Destroying a rejected duplicate leaves
    /// the registered instance in place.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (SingletonMonoBehaviour<T>._uniqueInstance == this)
        {
            SingletonMonoBehaviour<T>.Exists = false;
            SingletonMonoBehaviour<T>._uniqueInstance = null;
        }
    }

    /// <summary>
    /// Destroys the GameObject holding the instance.
    /// To be used only as a framework command or as test setup.
    /// The MonoBehavior exists flag is set to false when destroyed.
    /// </summary>
    public static void DestroyInstance()
    {
        // Object.Destroy is deferred, so the static state is cleared here at once. The later
        // OnDestroy then finds another value registered and skips its own reset.
        if (SingletonMonoBehaviour<T>._uniqueInstance != null)
        {
            UnityEngine.Object.Destroy(SingletonMonoBehaviour<T>._uniqueInstance.gameObject);
            SingletonMonoBehaviour<T>._uniqueInstance = null;
            SingletonMonoBehaviour<T>.Exists = false;
        }
    }

    /// <summary>
    /// Applies a <code>DontDestroyOnLoad</code> to the GameObject containing the singleton instance of class T.
    /// </summary>
    public static void DontDestroyOnLoad()
    {
        if (SingletonMonoBehaviour<T>._uniqueInstance != null)
        {
            UnityEngine.Object.DontDestroyOnLoad(SingletonMonoBehaviour<T>._uniqueInstance.gameObject);
        }
    }

    /// <summary>
    /// Destroys the instance if it exists.
    /// </summary>
    public static void DestroyInstanceSafely()
    {
        // Exists is a plain flag set in Awake. It is not Unity's destroyed-object check.
        if (SingletonMonoBehaviour<T>.Exists)
        {
            SingletonMonoBehaviour<T>.DestroyInstance();
        }
    }
}
