using UnityEngine;
using Xunit;

public class SingletonTests
{
    public class OneRoot : SingletonMonoBehaviour<OneRoot> { }

    public SingletonTests() { Engine.Reset(); }

    [Fact]
    public void SecondInstanceIsRefusedAndFirstStays()
    {
        OneRoot first = new GameObject("first").AddComponent<OneRoot>();
        string logged = null;
        Application.LogCallback record = (condition, stack, type) => { if (type == LogType.Exception) logged = condition; };
        Application.logMessageReceived += record;
        new GameObject("second").AddComponent<OneRoot>();
        Application.logMessageReceived -= record;

        Assert.Same(first, OneRoot.Instance);
        Assert.Contains("Cannot have two instances", logged);
    }

    [Fact]
    public void DestroyInstanceFreesTheSlot()
    {
        new GameObject("root").AddComponent<OneRoot>();
        OneRoot.DestroyInstance();
        Engine.Frame();

        Assert.False(OneRoot.Exists);
        OneRoot again = new GameObject("again").AddComponent<OneRoot>();
        Assert.Same(again, OneRoot.Instance);
    }
}
