using UnityEngine;
using Xunit;

public class RenderingStandinTests
{
    static Camera MakeCamera(Vector3 position, Quaternion rotation)
    {
        Engine.Reset();
        Screen.width = 1280;
        Screen.height = 720;
        GameObject go = new GameObject("Main Camera", typeof(Camera));
        go.tag = "MainCamera";
        go.transform.position = position;
        go.transform.rotation = rotation;
        return go.GetComponent<Camera>();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void PointAheadOfTheCameraIsInTheMiddleOfTheScreen()
    {
        Camera cam = MakeCamera(new Vector3(1f, 2f, 3f), Quaternion.identity);
        Assert.Same(cam, Camera.main);
        Near(new Vector3(0.5f, 0.5f, 10f), cam.WorldToViewportPoint(new Vector3(1f, 2f, 13f)));
        Near(new Vector3(640f, 360f, 10f), cam.WorldToScreenPoint(new Vector3(1f, 2f, 13f)));
    }

    [Fact]
    public void TopEdgeOfTheFieldOfViewIsTheTopOfTheViewport()
    {
        Camera cam = MakeCamera(Vector3.zero, Quaternion.identity);
        float halfHeight = 10f * (float)System.Math.Tan(30.0 * System.Math.PI / 180.0);
        Vector3 v = cam.WorldToViewportPoint(new Vector3(0f, halfHeight, 10f));
        Assert.Equal(1f, v.y, 3);
        Vector3 right = cam.WorldToViewportPoint(new Vector3(halfHeight * cam.aspect, 0f, 10f));
        Assert.Equal(1f, right.x, 3);
    }

    [Fact]
    public void ViewportAndWorldPointsRoundTripWithATurnedCamera()
    {
        Camera cam = MakeCamera(new Vector3(5f, 1f, -2f), Quaternion.Euler(20f, 45f, 0f));
        Vector3 world = new Vector3(7f, 0.5f, 4f);
        Near(world, cam.ViewportToWorldPoint(cam.WorldToViewportPoint(world)));
        Near(world, cam.ScreenToWorldPoint(cam.WorldToScreenPoint(world)));
    }

    [Fact]
    public void RayThroughTheScreenCentreFollowsTheCameraForward()
    {
        Camera cam = MakeCamera(new Vector3(0f, 3f, 0f), Quaternion.Euler(0f, 90f, 0f));
        Ray ray = cam.ScreenPointToRay(new Vector3(640f, 360f, 0f));
        Near(cam.transform.forward, ray.direction);
        Near(new Vector3(cam.nearClipPlane, 3f, 0f), ray.origin);
    }

    [Fact]
    public void OrthographicCameraMapsItsSizeToTheViewportEdge()
    {
        Camera cam = MakeCamera(Vector3.zero, Quaternion.identity);
        cam.orthographic = true;
        cam.orthographicSize = 2f;
        Near(new Vector3(0.5f, 1f, 4f), cam.WorldToViewportPoint(new Vector3(0f, 2f, 4f)));
        Near(new Vector3(0f, -2f, 4f), cam.ViewportToWorldPoint(new Vector3(0.5f, 0f, 4f)));
    }

    [Fact]
    public void ReadingRendererMaterialMakesOneOwnCopy()
    {
        Engine.Reset();
        Material shared = new Material(Shader.Find("Diffuse"));
        shared.SetFloat("_Ice", 1f);
        GameObject a = new GameObject("a", typeof(MeshRenderer));
        GameObject b = new GameObject("b", typeof(MeshRenderer));
        a.renderer.sharedMaterial = shared;
        b.renderer.sharedMaterial = shared;

        Material own = a.renderer.material;
        own.SetFloat("_Ice", 0.25f);
        own.EnableKeyword("FROZEN");

        Assert.NotSame(shared, own);
        Assert.Same(own, a.renderer.material);
        Assert.Same(own, a.renderer.sharedMaterial);
        Assert.Same(shared, b.renderer.sharedMaterial);
        Assert.Equal(1f, shared.GetFloat("_Ice"));
        Assert.Equal(0.25f, own.GetFloat("_Ice"));
        Assert.Empty(shared.shaderKeywords);
        Assert.Equal("Diffuse (Instance)", own.name);
    }

    [Fact]
    public void InstantiatedMaterialKeepsItsOwnValues()
    {
        Material original = new Material(Shader.Find("Diffuse"));
        original.color = Color.red;
        Material copy = Object.Instantiate(original);
        copy.color = Color.blue;
        Assert.Equal(Color.red, original.color);
        Assert.Equal(Color.blue, copy.color);
        Assert.True(copy.HasProperty("_Color"));
        Assert.Same(Shader.Find("Diffuse"), copy.shader);
    }

    [Fact]
    public void MeshBoundsFollowVerticesAndRendererBoundsFollowTheTransform()
    {
        Engine.Reset();
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-1f, 0f, 0f), new Vector3(1f, 2f, 0f), new Vector3(0f, 0f, 3f) };
        mesh.triangles = new[] { 0, 1, 2 };
        Near(new Vector3(0f, 1f, 1.5f), mesh.bounds.center);
        Assert.Equal(3, mesh.vertexCount);
        Assert.Equal(new[] { 0, 1, 2 }, mesh.GetTriangles(0));

        GameObject go = new GameObject("box", typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshFilter>().sharedMesh = mesh;
        go.transform.position = new Vector3(10f, 0f, 0f);
        go.transform.localScale = new Vector3(2f, 2f, 2f);
        Bounds world = go.renderer.bounds;
        Near(new Vector3(10f, 2f, 3f), world.center);
        Near(new Vector3(2f, 2f, 3f), world.extents);
    }

    [Fact]
    public void MeshFilterMeshIsACopyThatLeavesTheSharedMeshAlone()
    {
        Engine.Reset();
        Mesh shared = new Mesh { name = "Rock" };
        shared.vertices = new[] { Vector3.zero, Vector3.one };
        MeshFilter filter = new GameObject("rock", typeof(MeshFilter)).GetComponent<MeshFilter>();
        filter.sharedMesh = shared;

        Mesh own = filter.mesh;
        own.vertices = new[] { Vector3.up };

        Assert.Same(own, filter.mesh);
        Assert.Equal("Rock Instance", own.name);
        Assert.Equal(2, shared.vertexCount);
        Assert.Equal(1, own.vertexCount);
    }

    [Fact]
    public void LoadImageReadsThePngSize()
    {
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 0, 0, 0, 0, 64 };
        Texture2D tex = new Texture2D(4, 4);
        Assert.True(tex.LoadImage(png));
        Assert.Equal(256, tex.width);
        Assert.Equal(64, tex.height);
    }
}
