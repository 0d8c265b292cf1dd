/*
 * Marks a shadow volume object and draws its camera's view volume as gizmos. Create returns an
 * existing ShadowVolume under the parent, or adds one to a child found by the name "ShadowVolume",
 * or returns null when neither exists. OnDrawGizmos falls back to any LightmapPreset in the scene
 * when its own is missing or lacks render params. It then sets the camera aspect from those params
 * and maps the eight clip-space cube corners back to world space.
 */
using System;
using UnityEngine;

public class ShadowVolume : MonoBehaviour
{
	public LightmapPreset preset;

	public static ShadowVolume Create(GameObject parentObject)
	{
	    ShadowVolume shadowVolume = parentObject.GetComponentInChildren<ShadowVolume>();
	    if (shadowVolume == null)
	    {
	        GameObject gameObject = Utils.FindObject(parentObject, "ShadowVolume");
	        if (gameObject)
	        {
	            shadowVolume = gameObject.AddComponent<ShadowVolume>();
	        }
	    }
	    return shadowVolume;
	}

	private void OnDrawGizmos()
	{
	    Camera camera = base.camera;
	    if (!this.preset || this.preset.RenderParams == null)
	    {
	        this.preset = (LightmapPreset)UnityEngine.Object.FindObjectOfType(typeof(LightmapPreset));
	    }
	    if (!this.preset || !camera || this.preset.RenderParams == null)
	    {
	        return;
	    }
	    // Assigning aspect changes the camera itself, not only the drawing, and so alters the
	    // projection matrix read next.
	    camera.aspect = this.preset.RenderParams.ShadowVolumeAspect;
	    Matrix4x4 worldToCameraMatrix = camera.worldToCameraMatrix;
	    Matrix4x4 projectionMatrix = camera.projectionMatrix;
	    Vector4[] array = new Vector4[8];
	    array[0] = new Vector4(-1f, -1f, -1f, 1f);
	    array[1] = new Vector4(-1f, -1f, 1f, 1f);
	    array[2] = new Vector4(-1f, 1f, -1f, 1f);
	    array[3] = new Vector4(-1f, 1f, 1f, 1f);
	    array[4] = new Vector4(1f, -1f, -1f, 1f);
	    array[5] = new Vector4(1f, -1f, 1f, 1f);
	    array[6] = new Vector4(1f, 1f, -1f, 1f);
	    array[7] = new Vector4(1f, 1f, 1f, 1f);
	    Gizmos.color = Color.yellow;
	    for (int i = 0; i < 8; i++)
	    {
	        // The inverse projection takes a corner to view space, dividing by w undoes the
	        // perspective, and the inverse view matrix places it in world space.
	        array[i] = projectionMatrix.inverse * array[i];
	        array[i] *= 1f / array[i].w;
	        array[i] = worldToCameraMatrix.inverse * array[i];
	        Gizmos.DrawSphere(array[i], 0.2f);
	    }
	    // Corner index bits 4, 2 and 1 select +1 for x, y and z. Each line joins two corners that
	    // differ in one bit, such as 0 and 4 in x, and these give the twelve box edges.
	    Gizmos.DrawLine(array[0], array[1]);
	    Gizmos.DrawLine(array[0], array[4]);
	    Gizmos.DrawLine(array[0], array[2]);
	    Gizmos.DrawLine(array[1], array[3]);
	    Gizmos.DrawLine(array[1], array[5]);
	    Gizmos.DrawLine(array[2], array[3]);
	    Gizmos.DrawLine(array[2], array[6]);
	    Gizmos.DrawLine(array[3], array[7]);
	    Gizmos.DrawLine(array[4], array[5]);
	    Gizmos.DrawLine(array[4], array[6]);
	    Gizmos.DrawLine(array[5], array[7]);
	    Gizmos.DrawLine(array[6], array[7]);
	}
}
