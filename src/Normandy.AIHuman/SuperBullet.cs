using UnityEngine;

/// <summary>
/// The bullet that the bullet camera follows: hidden until a sniper shot shows it at the gun's fire dummy; its
/// reflections are a cubemap of the level rendered once the level is built.
/// </summary>
public class SuperBullet : SingletonMonoBehaviour<SuperBullet>
{
    private const int CUBEMAP_SIZE = 64;

    private static bool _visible;

    private Cubemap _reflection;

    public static bool Visible
    {
        get { return _visible && Exists; }
    }

    public static void Init(Vector3 position, Quaternion rotation)
    {
        if (!Exists)
        {
            return;
        }
        Instance.transform.position = position;
        Instance.transform.rotation = rotation;
    }

    public static void Show()
    {
        SetVisible(true);
    }

    public static void Hide()
    {
        SetVisible(false);
    }

    public static void RenderToCubemap()
    {
        if (!Exists)
        {
            return;
        }
        SuperBullet bullet = Instance;
        if (bullet._reflection == null)
        {
            bullet._reflection = new Cubemap(CUBEMAP_SIZE, TextureFormat.RGB24, false);
        }
        GameObject cameraObject = new GameObject("SuperBulletCubemapCamera");
        cameraObject.transform.position = bullet.transform.position;
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.cullingMask = ~(1 << bullet.gameObject.layer);
        camera.RenderToCubemap(bullet._reflection, 63);
        DestroyImmediate(cameraObject);
        foreach (Renderer r in bullet.GetComponentsInChildren<Renderer>(true))
        {
            if (r.sharedMaterial != null && r.sharedMaterial.HasProperty("_Cube"))
            {
                r.sharedMaterial.SetTexture("_Cube", bullet._reflection);
            }
        }
    }

    private static void SetVisible(bool visible)
    {
        _visible = visible;
        if (!Exists)
        {
            return;
        }
        foreach (Renderer r in Instance.GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = visible;
        }
    }
}
