using UnityEngine;
using Xunit;

public class PhysicsStandinTests
{
    static GameObject Box(Vector3 position, Vector3 size, int layer = 0)
    {
        GameObject go = new GameObject("Box");
        go.transform.position = position;
        go.layer = layer;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    [Fact]
    public void RayHitsTheNearestBoxFaceAndRespectsTheLayerMask()
    {
        Engine.Reset();
        GameObject near = Box(new Vector3(0f, 0f, 10f), new Vector3(2f, 2f, 2f), 8);
        Box(new Vector3(0f, 0f, 20f), new Vector3(2f, 2f, 2f));

        RaycastHit hit;
        Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out hit));
        Assert.Same(near.collider, hit.collider);
        Assert.Equal(9f, hit.distance, 3);
        Assert.Equal(new Vector3(0f, 0f, 9f), hit.point);
        Assert.Equal(Vector3.back, hit.normal);
        Assert.Same(near.transform, hit.transform);

        Assert.True(Physics.Raycast(new Ray(Vector3.zero, Vector3.forward), out hit, 100f, ~(1 << 8)));
        Assert.Equal(19f, hit.distance, 3);
        Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward, 5f));
        Assert.Equal(2, Physics.RaycastAll(new Ray(Vector3.zero, Vector3.forward), 100f).Length);
        Assert.False(Physics.Linecast(Vector3.zero, new Vector3(0f, 0f, 8.5f)));
        Assert.True(Physics.Linecast(Vector3.zero, new Vector3(0f, 0f, 9.5f)));
    }

    [Fact]
    public void DisabledInactiveAndSurroundingCollidersAreNotHit()
    {
        Engine.Reset();
        GameObject box = Box(new Vector3(0f, 0f, 10f), new Vector3(2f, 2f, 2f));
        box.collider.enabled = false;
        Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward));
        box.collider.enabled = true;
        box.SetActive(false);
        Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward));
        box.SetActive(true);
        Assert.False(Physics.Raycast(new Vector3(0f, 0f, 10f), Vector3.forward));
        box.layer = 2;
        Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward));
    }

    [Fact]
    public void RotatedScaledBoxSphereAndCapsuleAreHitOnTheirSurface()
    {
        Engine.Reset();
        GameObject box = Box(new Vector3(0f, 0f, 10f), Vector3.one);
        box.transform.localScale = new Vector3(4f, 4f, 4f);
        box.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        RaycastHit hit;
        Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out hit));
        Assert.Equal(10f - 2f * Mathf.Sqrt(2f), hit.distance, 3);

        GameObject ball = new GameObject("Ball");
        ball.transform.position = new Vector3(10f, 0f, 0f);
        ball.AddComponent<SphereCollider>().radius = 1f;
        Assert.True(Physics.Raycast(Vector3.zero, Vector3.right, out hit));
        Assert.Equal(9f, hit.distance, 3);
        Assert.True(Physics.SphereCast(new Vector3(0f, 1.5f, 0f), 0.6f, Vector3.right, out hit));
        Assert.False(Physics.SphereCast(new Vector3(0f, 1.7f, 0f), 0.6f, Vector3.right, out hit));

        GameObject body = new GameObject("Body");
        body.transform.position = new Vector3(-10f, 0f, 0f);
        CapsuleCollider capsule = body.AddComponent<CapsuleCollider>();
        capsule.radius = 0.5f;
        capsule.height = 4f;
        Assert.True(Physics.Raycast(new Vector3(0f, 1.8f, 0f), Vector3.left, out hit));
        Assert.Equal(10f - Mathf.Sqrt(0.25f - 0.09f), hit.distance, 3);
        Assert.False(Physics.Raycast(new Vector3(0f, 2.1f, 0f), Vector3.left));
        Assert.True(Physics.Raycast(new Vector3(-10f, 10f, 0f), Vector3.down, out hit));
        Assert.Equal(8f, hit.distance, 3);
    }

    [Fact]
    public void OverlapSphereFindsCollidersWithinReach()
    {
        Engine.Reset();
        GameObject a = Box(new Vector3(3f, 0f, 0f), new Vector3(2f, 2f, 2f));
        Box(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f));
        Collider[] found = Physics.OverlapSphere(Vector3.zero, 2.5f);
        Assert.Single(found);
        Assert.Same(a.collider, found[0]);
        Assert.True(Physics.CheckSphere(Vector3.zero, 2.5f));
        Assert.False(Physics.CheckSphere(Vector3.zero, 1.5f));
        Assert.Equal(new Vector3(2f, 0f, 0f), a.collider.ClosestPointOnBounds(Vector3.zero));
        Assert.Equal(new Vector3(2f, 2f, 2f), a.collider.bounds.size);
    }

    [Fact]
    public void RigidbodyKeepsItsValuesAndTakesImpulses()
    {
        Engine.Reset();
        GameObject go = new GameObject("Crate");
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = 2f;
        body.AddForce(new Vector3(4f, 0f, 0f), ForceMode.Impulse);
        Assert.Equal(new Vector3(2f, 0f, 0f), body.velocity);
        body.isKinematic = true;
        body.AddForce(Vector3.up, ForceMode.VelocityChange);
        Assert.Equal(new Vector3(2f, 0f, 0f), body.velocity);
        Engine.Frames(3);
        Assert.Equal(Vector3.zero, go.transform.position);
        Physics.IgnoreLayerCollision(8, 9);
        Assert.True(Physics.GetIgnoreLayerCollision(9, 8));
        Physics.IgnoreLayerCollision(8, 9, false);
        Assert.False(Physics.GetIgnoreLayerCollision(8, 9));
    }
}
