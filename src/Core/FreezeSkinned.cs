/*
 * Swaps a skinned mesh renderer for a static snapshot of its current pose while this component is
 * enabled. OnEnable bakes the pose into a new GameObject with a MeshRenderer and MeshFilter, then
 * hides the skinned renderer. OnDisable destroys the baked mesh and that object, then shows the
 * skinned renderer again. GenerateFrozenSkin can also be called on its own, and the caller then
 * owns the returned object and its mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("TALLALOR/Skinned/Freeze Skinned")]
public class FreezeSkinned : MonoBehaviour
{
	public SkinnedMeshRenderer skinnedRenderer;

	GameObject _frozen;

	void OnEnable()
	{
		if (null == skinnedRenderer)
		{
			// With no renderer assigned, the component switches itself off and nothing is baked.
			enabled = false;
			return;
		}

		_frozen = GenerateFrozenSkin(skinnedRenderer, false);
		skinnedRenderer.enabled = false;
	}

	void OnDisable()
	{
		if (null != _frozen)
		{
			MeshFilter meshFilter = _frozen.GetComponent<MeshFilter>();
			if (meshFilter != null)
			{
				// The baked mesh was created with new Mesh() and is not an asset, so it is
				// destroyed explicitly along with the object.
				Destroy(meshFilter.sharedMesh);
			}
			LevelBuilderUtility.DestroySafe(_frozen);
		}
		if (null != skinnedRenderer)
			skinnedRenderer.enabled = true;
	}

	public static GameObject GenerateFrozenSkin(SkinnedMeshRenderer skinnedRenderer, bool duplicateMaterials)
	{
		GameObject go = new GameObject(skinnedRenderer.transform.root.name + " __Frozen__");

		// Only position and rotation are copied onto the new object; its scale stays at the
		// default.
		go.transform.position = skinnedRenderer.transform.position;
		go.transform.rotation = skinnedRenderer.transform.rotation;
		go.layer = skinnedRenderer.gameObject.layer;
		go.tag = skinnedRenderer.gameObject.tag;

		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		// With duplicateMaterials false, the snapshot shares the skinned renderer's material
		// objects. With true, each slot gets its own Instantiate copy, so changes to the copy
		// leave the originals untouched.
		if (!duplicateMaterials)
		{
			renderer.sharedMaterials = skinnedRenderer.sharedMaterials;
		}
		else
		{
			Material[] materials = new Material[skinnedRenderer.sharedMaterials.Length];
			for (int i = 0; i < materials.Length; ++i)
			{
				materials[i] = (Material)Instantiate(skinnedRenderer.sharedMaterials[i]);
			}

			renderer.sharedMaterials = materials;
		}

		renderer.castShadows = skinnedRenderer.castShadows;
		renderer.receiveShadows = skinnedRenderer.receiveShadows;

		renderer.lightmapIndex = skinnedRenderer.lightmapIndex;
		renderer.lightmapTilingOffset = skinnedRenderer.lightmapTilingOffset;
		renderer.useLightProbes = skinnedRenderer.useLightProbes;
		renderer.lightProbeAnchor = skinnedRenderer.lightProbeAnchor;

		Mesh mesh = new Mesh();
		mesh.name = string.Format("{0}_snapshot", skinnedRenderer.name);
		// BakeMesh writes the renderer's current deformed vertices into the new mesh, so the
		// snapshot shows the pose at the moment of this call.
		skinnedRenderer.BakeMesh(mesh);

		MeshFilter mf = go.AddComponent<MeshFilter>();
		mf.sharedMesh = mesh;

		return go;
	}
}
