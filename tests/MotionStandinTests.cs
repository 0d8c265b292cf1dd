using System.Reflection;
using UnityEngine;
using Xunit;

public class MotionStandinTests
{
    [Fact]
    public void NavMeshAgentWalksTheStraightPathAndArrives()
    {
        Engine.Reset();
        GameObject go = new GameObject("Soldier");
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.speed = 3f;
        agent.SetDestination(new Vector3(0f, 0f, 3f));
        Assert.True(agent.hasPath);
        Assert.False(agent.pathPending);
        Assert.Equal(2, agent.path.corners.Length);
        Assert.Equal(new Vector3(0f, 0f, 3f), agent.steeringTarget);

        Engine.Frames(15);
        Assert.Equal(1.5f, go.transform.position.z, 2);
        Assert.Equal(1.5f, agent.remainingDistance, 2);
        Assert.Equal(3f, agent.velocity.magnitude, 3);

        agent.Stop();
        Engine.Frames(10);
        Assert.Equal(1.5f, go.transform.position.z, 2);
        agent.Resume();
        Engine.Frames(40);
        Assert.Equal(new Vector3(0f, 0f, 3f), go.transform.position);
        Assert.False(agent.hasPath);
        Assert.Equal(Vector3.zero, agent.velocity);
        Assert.Equal(new Vector3(0f, 0f, 3f), agent.destination);

        NavMeshHit hit;
        Assert.True(NavMesh.SamplePosition(new Vector3(1f, 2f, 3f), out hit, 1f, -1));
        Assert.Equal(new Vector3(1f, 2f, 3f), hit.position);
        NavMeshPath path = new NavMeshPath();
        Assert.True(NavMesh.CalculatePath(Vector3.zero, Vector3.one, -1, path));
        Assert.Equal(NavMeshPathStatus.PathComplete, path.status);
        Assert.False(agent.Raycast(Vector3.zero, out hit));
    }

    static Animation Animated(string clips)
    {
        GameObject go = new GameObject("Model");
        Animation animation = go.AddComponent<Animation>();
        typeof(Animation).GetField("m_ClipNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(animation, clips);
        return animation;
    }

    [Fact]
    public void AnimationOfLengthZeroEndsAtOnceAndLoopsKeepPlaying()
    {
        Engine.Reset();
        Animation animation = Animated("idle run shoot:1");
        Assert.Null(animation["walk"]);
        Assert.Equal(3, animation.GetClipCount());
        Assert.Equal("idle", animation.clip.name);
        Assert.True(animation.Play("idle"));
        Assert.False(animation.IsPlaying("idle"));
        Assert.False(animation.isPlaying);

        animation["run"].wrapMode = WrapMode.Loop;
        animation.CrossFade("run", 0.2f, PlayMode.StopAll);
        Engine.Frames(5);
        Assert.True(animation.IsPlaying("run"));

        animation.Play("shoot", PlayMode.StopAll);
        Assert.False(animation.IsPlaying("run"));
        Engine.Frames(15);
        Assert.True(animation.IsPlaying("shoot"));
        Assert.Equal(0.5f, animation["shoot"].normalizedTime, 2);
        Engine.Frames(16);
        Assert.False(animation.IsPlaying("shoot"));

        Assert.Null(animation.GetClip("missing"));
        Assert.False(animation.Play("missing"));
        Assert.NotNull(Animated("*")["anything"]);
    }

    [Fact]
    public void AudioOfLengthZeroIsNotPlayingAndParticlesPlayForTheirDuration()
    {
        Engine.Reset();
        GameObject go = new GameObject("Effect");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip();
        source.Play();
        Assert.False(source.isPlaying);

        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        Assert.True(ps.isPlaying);
        ps.loop = false;
        ps.startLifetime = 1f;
        ps.Emit(3);
        Assert.Equal(3, ps.particleCount);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.maxParticles];
        Assert.Equal(3, ps.GetParticles(particles));
        Engine.Frames(45);
        Assert.Equal(0, ps.particleCount);
        Assert.True(ps.isPlaying);
        Engine.Frames(150);
        Assert.False(ps.isPlaying);
        Assert.True(ps.isStopped);
        Assert.False(ps.IsAlive());
    }
}
