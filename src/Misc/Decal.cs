/*
 * Merges a decal's meshes into one mesh per material. Collapse groups each child mesh's material
 * slots by material, with transforms relative to this object, and destroys the source objects.
 * Start then builds each group with SimpleMeshCombineUtility.Combine, on this object when there is
 * one material or on a new child per material otherwise. When decals are turned off in the quality
 * settings, Awake destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Decal : MonoBehaviour {

	public SimpleMeshCombineUtility.MeshInstanceArray[] meshesInstances;
	public Material[] instancesMaterials;

	void Awake()
	{
		if (!NormandyQualityRenderSettings.Decals)
		{
			LevelBuilderUtility.DestroySafe(gameObject);
		}
	}

	void Start () 
	{
		// With no stored materials, Collapse builds instancesMaterials and meshesInstances first,
		// and the loop below then reads the new arrays. Both arrays must stay index-aligned.
		if ( instancesMaterials == null || instancesMaterials.Length == 0 )
		{
			Collapse();
		}
		
		for( int i = 0; i < instancesMaterials.Length; i++ )
		{
			Material material = instancesMaterials[i];
			SimpleMeshCombineUtility.MeshInstance[] instances = meshesInstances[i].instances;
			
			// With exactly one material, the combined mesh goes on this object's own filter and
			// renderer, and no child is created.
			if ( instancesMaterials.Length == 1 )
			{
				if ( GetComponent(typeof(MeshFilter)) == null )
				{
					gameObject.AddComponent(typeof(MeshFilter));
				}
			
				if (!GetComponent("MeshRenderer"))
				{
					gameObject.AddComponent("MeshRenderer");
				}

				MeshFilter filter = (MeshFilter) GetComponent(typeof(MeshFilter));
				filter.mesh = SimpleMeshCombineUtility.Combine(instances);
				renderer.material = material;
				renderer.enabled = true;
			}
			else
			{
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = material;
				MeshFilter filter = (MeshFilter) go.GetComponent(typeof(MeshFilter));
				filter.mesh = SimpleMeshCombineUtility.Combine(instances);
			}
		}
	}

	public void Collapse()
	{
		Component[] filters  = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			SimpleMeshCombineUtility.MeshInstance instance = new SimpleMeshCombineUtility.MeshInstance();
			instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && instance.mesh != null)
			{
				// Converts each child into this object's local space, so a mesh placed under this
				// transform reproduces the original world positions.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++)
				{
					// A new MeshInstance is made for each slot because it is a reference type.
					// Reusing one instance would leave every list entry sharing the last
					// subMeshIndex.
					SimpleMeshCombineUtility.MeshInstance source = instance;
					instance = new SimpleMeshCombineUtility.MeshInstance();
					instance.mesh = source.mesh;
					instance.transform = source.transform;
					// Material slots beyond the submesh count map to the last submesh. With three
					// materials on a two-submesh mesh, slot 2 uses submesh 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[ m ]];
					if (objects != null)
					{
						objects.Add(instance);
					}
					else
					{
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[ m ], objects);
					}
				}
				
				LevelBuilderUtility.DestroySafe(curRenderer.gameObject);
			}
		}

		instancesMaterials = new Material[materialToMesh.Keys.Count];
		meshesInstances = new SimpleMeshCombineUtility.MeshInstanceArray[materialToMesh.Keys.Count];

		// k keeps the material and instance arrays aligned in the Hashtable's enumeration order.
		int k = 0;
		foreach ( DictionaryEntry de in materialToMesh )
		{
			ArrayList elements =  (ArrayList) de.Value;
			SimpleMeshCombineUtility.MeshInstance[] instances = (SimpleMeshCombineUtility.MeshInstance[]) elements.ToArray(typeof(SimpleMeshCombineUtility.MeshInstance));
			Material material = (Material) de.Key;
			
			instancesMaterials[k] = material;
			meshesInstances[k] = new SimpleMeshCombineUtility.MeshInstanceArray();
			meshesInstances[k].instances = new SimpleMeshCombineUtility.MeshInstance[instances.Length];
			instances.CopyTo( meshesInstances[k].instances, 0 );
			k++;
		}
	}
}

public class SimpleMeshCombineUtility
{
	[System.Serializable]
	public class MeshInstanceArray
	{
		public MeshInstance[] instances;
	}
	
	[System.Serializable]
	public class MeshInstance
	{
		public Mesh mesh = null;
		public int subMeshIndex = 0;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// Counts all vertices and triangle indices first, allocates arrays of exactly those sizes,
	/// then copies transformed positions, UVs and offset indices. Only vertices, uv and triangles
	/// are set. Each instance contributes all of its vertices but only its chosen submesh's
	/// triangles. Entries with no mesh are skipped.
	/// </summary>
	public static Mesh Combine(MeshInstance[] combines) 
	{
		int vertexCount = 0;
		int triCount = 0;
		foreach(var c in combines)
		{
			if (c.mesh) 
			{
				vertexCount += c.mesh.vertexCount;
			}
		}
		
		foreach(var c in combines)
		{
			if (c.mesh) 
			{
				triCount += c.mesh.GetTriangles (c.subMeshIndex).Length;
			}
		}
			
		Vector3[] vertices = new Vector3[vertexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		int[] triangles = new int[triCount];
	 
		int offset;

		offset = 0;
		foreach(var c in combines)
		{
			if( c.mesh )
			Copy (c.mesh.vertexCount, c.mesh.vertices, vertices, ref offset, c.transform);
		}
		
		offset = 0;	
		foreach(var c in combines)
		{
			if( c.mesh )
			Copy (c.mesh.vertexCount, c.mesh.uv, uvs, ref offset);
		}

		int triangleOffset = 0;
		int vertexOffset = 0;
		foreach(var c in combines)
		{		
			if (c.mesh) 
			{	
				int[] curTriangles = c.mesh.GetTriangles(c.subMeshIndex);
				for( int i = 0; i < curTriangles.Length; i++ )
				{
					// Indices are shifted by the vertices already copied. If the first mesh has 4
					// vertices, the second mesh's index 0 becomes 4.
					triangles[i + triangleOffset] = curTriangles[i] + vertexOffset;
				}
				triangleOffset += curTriangles.Length;
				vertexOffset += c.mesh.vertexCount;
			}
		}		
			
		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		
		mesh.vertices =  vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		// Passing true releases the CPU-side copy, so the returned mesh can no longer be read from
		// script.
		mesh.UploadMeshData(true);
 
		return mesh;
	}

	static void Copy (int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform)
	{
		for (int i=0;i<src.Length;i++)
			dst[i+offset] = transform.MultiplyPoint(src[i]);
		// The offset advances by vertexcount rather than src.Length. A mesh with no UVs copies
		// nothing but still reserves its range, which stays zero.
		offset += vertexcount;
	}
	static void Copy (int vertexcount, Vector2[] src, Vector2[] dst, ref int offset)
	{
		for (int i=0;i<src.Length;i++)
			dst[i+offset] = src[i];
		
		offset += vertexcount;
	}
}
