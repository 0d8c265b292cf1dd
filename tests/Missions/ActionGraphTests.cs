using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules that a blocking's action tree runs by: a node waits for all the edges that lead to it, an edge for its
// condition; a terminated tree stops; a node's parameters come from the mission over the defaults of Externals.xml.
public class ActionGraphTests
{
    readonly GameObject _blockingObject;
    readonly GameplayTree _tree;

    public ActionGraphTests()
    {
        MissionGame.NewPlayer();
        _blockingObject = new GameObject("Blocking_Test");
        _blockingObject.SetActive(false);
        _tree = Child("GameplayTree").AddComponent<GameplayTree>();
    }

    GameObject Child(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = _blockingObject.transform;
        return go;
    }

    T Node<T>(string name) where T : ANode_Base
    {
        GameObject go = Child(name);
        T node = go.AddComponent<T>();
        go.AddComponent<GameplayNode>();
        return node;
    }

    static GameplayNode Of(Component c)
    {
        return c.GetComponent<GameplayNode>();
    }

    void Edge(Component from, Component to, Cond_Base condition)
    {
        GameplayEdge edge = Child("Edge").AddComponent<GameplayEdge>();
        edge.SetOwnerNode(Of(from));
        edge.SetTargetNode(Of(to));
        edge.SetCondition(condition);
        Of(from).AddChild(edge);
    }

    SampleCond_Manual Manual(string name)
    {
        return Child(name).AddComponent<SampleCond_Manual>();
    }

    Blocking Launch(ANode_Base root)
    {
        _tree._rootNode = Of(root);
        Blocking blocking = _blockingObject.AddComponent<Blocking>();
        _blockingObject.SetActive(true);
        blocking.ActionTree.Launch();
        return blocking;
    }

    [Fact]
    public void ANodeWaitsForEveryEdgeThatLeadsToIt()
    {
        ANode_Base root = Node<ANode_Base>("ANode_Root");
        ANode_Base left = Node<ANode_Base>("ANode_Left");
        ANode_Base right = Node<ANode_Base>("ANode_Right");
        ANode_Base join = Node<ANode_Base>("ANode_Join");
        SampleCond_Manual leftDone = Manual("Cond_LeftDone");
        SampleCond_Manual rightDone = Manual("Cond_RightDone");
        Edge(root, left, null);
        Edge(root, right, null);
        Edge(left, join, leftDone);
        Edge(right, join, rightDone);
        Launch(root);

        MissionGame.Frames(2);
        Assert.True(left.IsActivated());
        Assert.True(right.IsActivated());
        Assert.False(join.IsActivated());

        leftDone.IsTrue = true;
        MissionGame.Frames(2);
        Assert.False(join.IsActivated());

        rightDone.IsTrue = true;
        MissionGame.Frames(2);
        Assert.True(join.IsActivated());
    }

    [Fact]
    public void ATerminatedTreeStopsProcessing()
    {
        ANode_Base root = Node<ANode_Base>("ANode_Root");
        ANode_Base next = Node<ANode_Base>("ANode_Next");
        SampleCond_Manual go = Manual("Cond_Go");
        Edge(root, next, go);
        Blocking blocking = Launch(root);

        blocking.Stop();
        go.IsTrue = true;
        MissionGame.Frames(2);

        Assert.False(blocking.ActionTree.IsActive);
        Assert.False(Of(root).IsActive());
        Assert.False(next.IsActivated());
    }

    [Fact]
    public void ANodesParametersComeFromItsBlockingsMissionValuesOverTheDefaults()
    {
        ANode_Base root = Node<ANode_Base>("ANode_Root");
        SampleANode_Timer timer = Node<SampleANode_Timer>("SampleANode_Timer");
        Edge(root, timer, null);
        _tree._rootNode = Of(root);
        Blocking blocking = _blockingObject.AddComponent<Blocking>();
        _blockingObject.SetActive(true);

        ExternalVariable seconds = blocking.transform.Find("External_timerSeconds").GetComponent<ExternalVariable>();
        Assert.Equal("60", seconds.value);

        MissionData mission = MissionGame.Mission("Timer").Clone();
        mission.ExternalVariables = new[] { "b1.timerSeconds=25;", "b2.timerSeconds=99", "timerThreshold=5" };
        blocking.InitByLoadedMissionData(mission, 0);

        Assert.Equal(25f, timer.TriggerAfterSeconds);
        Assert.Equal("5", blocking.transform.Find("External_timerThreshold").GetComponent<ExternalVariable>().value);
    }

    [Fact]
    public void WithoutAMissionValueANodeKeepsTheDefaultOfExternalsXml()
    {
        ANode_Base root = Node<ANode_Base>("ANode_Root");
        SampleANode_Timer timer = Node<SampleANode_Timer>("SampleANode_Timer");
        Edge(root, timer, null);
        _tree._rootNode = Of(root);
        Blocking blocking = _blockingObject.AddComponent<Blocking>();
        _blockingObject.SetActive(true);

        MissionData mission = MissionGame.Mission("Timer").Clone();
        mission.ExternalVariables = new string[0];
        blocking.InitByLoadedMissionData(mission, 0);

        Assert.Equal(60f, timer.TriggerAfterSeconds);
    }
}
