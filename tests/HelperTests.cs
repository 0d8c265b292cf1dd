using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void ConstNamesTheGameLayersForNameToLayer()
    {
        Assert.Equal(8, Const.PlayerLayer);
        Assert.Equal(Const.PlayerLayer, LayerMask.NameToLayer("Player"));
        Assert.Equal(Const.TaggingLayer, LayerMask.NameToLayer("Tagging"));
        Assert.Equal(Const.WaterLayer, LayerMask.NameToLayer("Water"));
        Assert.True(LayerMask.NameToLayer("StaticGeometry") > 7);
        Assert.True(LayerMask.NameToLayer("medium_decoration") > 7);
    }

    [Fact]
    public void LayersThatShotsTestWithA16BitMaskAreBelow16AndDistinct()
    {
        int[] layers = { Const.PlayerLayer, Const.EnemyLayer, Const.AllyLayer, Const.EnemyTankLayer, Const.TaggingLayer,
            Const.DestructibleObjectLayer, Const.GroundLayer, Const.TerrainLayer, Const.DefaultLayer, Const.WaterLayer };
        Assert.Equal(layers.Length, new HashSet<int>(layers).Count);
        foreach (int layer in layers)
            Assert.NotEqual(0, 0xFFFF & (1 << layer));
    }

    [Fact]
    public void RaffleOffDrawsByRelativeWeights()
    {
        UnityEngine.Random.seed = 7;
        List<float> weights = new List<float> { 1f, 0f, 3f };
        int[] counts = new int[3];
        for (int i = 0; i < 4000; i++)
            counts[RandomUtils.RaffleOff(weights, true)]++;

        Assert.Equal(0, counts[1]);
        Assert.InRange(counts[2] / (float)counts[0], 2.5f, 3.5f);
        Assert.Equal(-1, RandomUtils.RaffleOff(new List<float> { 0f, 0f }, true));
        Assert.Equal(-1, RandomUtils.RaffleOff(new List<float>(), true));
    }

    [Fact]
    public void RaffleOffWithProbabilitiesCanMiss()
    {
        UnityEngine.Random.seed = 3;
        List<float> weights = new List<float> { 0.25f };
        int misses = 0;
        for (int i = 0; i < 2000; i++)
            if (RandomUtils.RaffleOff(weights, false) == -1) misses++;

        Assert.InRange(misses, 1300, 1700);
    }

    [Fact]
    public void XmlHelperReadsTypedAttributesWithDefaults()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<info snow=\"True\" id=\"p1\" count=\"12\" rate=\"0.5\" bad=\"x\"/>");
        XmlNode node = doc.DocumentElement;

        Assert.True(XmlHelper.GetBoolAttribute(node, "snow"));
        Assert.False(XmlHelper.GetBoolAttribute(node, "missing"));
        Assert.Equal("p1", XmlHelper.GetStringAttribute(node, "id"));
        Assert.Null(XmlHelper.GetStringAttribute(node, "missing"));
        Assert.Equal(12, XmlHelper.GetIntAttribute(node, "count", 0));
        Assert.Equal(7, XmlHelper.GetIntAttribute(node, "bad", 7));
        Assert.Equal(0.5f, XmlHelper.GetFloatAttribute(node, "rate", 0f));
        Assert.Equal(2f, XmlHelper.GetFloatAttribute(null, "rate", 2f));
    }

    [Fact]
    public void LangUtilsInvokesOnlySubscribedEventsAndParsesEnums()
    {
        Action none = null;
        none.InvokeEvent();
        string received = null;
        Action<string> one = s => received = s;
        LangUtils.InvokeEvent(one, "done");
        Assert.Equal("done", received);

        List<string> list = new List<string> { "a" };
        LangUtils.AddArray(list, new[] { "b", "c" });
        Assert.Equal(new[] { "a", "b", "c" }, list);

        Assert.Equal(NetworkReachability.NotReachable, LangUtils.StringToEnum<NetworkReachability>("notreachable"));
        Assert.Equal(default(NetworkReachability), LangUtils.StringToEnum<NetworkReachability>("nonsense"));
    }
}
