using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CollisionGhostObject : MonoBehaviour
{
	public GameObject originalObject = null;
	/// <summary>
	/// Has the original object a collider?
	/// </summary>
	public bool hasCollider
	{
		get{
			if( null == originalObject ){
				return false;
			}
			Collider geomCollider = this.originalObject.GetComponent<Collider>();	
			return (geomCollider != null) ;
		}
		set{
			if( !value && null != originalObject ){
				// delete component
				Collider col = this.originalObject.GetComponent<Collider>();
				DestroyImmediate( col );
				Renderer ghostR = GetComponent<Renderer>();
				if( null != ghostR ){
					ghostR.material = GetCachedColliderTypeMaterial( 0, CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_NONE, false );
				}
			}
		}
	}
	
	/// <summary>
	/// Records at InitOnce time whether the original had a collider, and picks the initial material
	/// from that.
	/// </summary>
	private bool _hasCollider = false;
	private bool _initDone = false;
	/// <summary>
	/// Equals the number of EColliderType values, so the material cache holds 14 slots: 0–6 for
	/// enabled colliders and 7–13 for disabled ones.
	/// </summary>
	public const int GEOMETRY_COLLIDER_TYPE_COUNT = 7;
	private static Material[] _colliderTypeMaterials = null;
	
	public const string COLLIDER_GHOSTS_ROOT_NAME = "ColliderGhost Root";
	public enum EColliderType
	{
		GEOMETRY_COLLIDER_TYPE_NONE					= 0,
		GEOMETRY_COLLIDER_TYPE_MESH					= 1,
		GEOMETRY_COLLIDER_TYPE_CONVEX_MESH			= 2,
		GEOMETRY_COLLIDER_TYPE_BOX					= 3,
		GEOMETRY_COLLIDER_TYPE_SPHERE				= 4,
		GEOMETRY_COLLIDER_TYPE_CAPSULE				= 5,
		GEOMETRY_COLLIDER_TYPE_OTHER				= 6,
	}

	/// <summary>
	/// Unlisted enum values stay grey. Alpha is 1 for enabled colliders and 0.25 for disabled ones,
	/// so disabled ghosts draw faded through the blending shader.
	/// </summary>
	public static Color GetColliderTypeColor( CollisionGhostObject.EColliderType ct, bool enabled )
	{
		// colorful
		Color retVal = Color.grey;
		switch( ct )
		{
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_NONE:
			retVal = Color.black;
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_MESH:
			retVal = new Color( 0.83f, 0.65f, 0.40f, 1f );
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CONVEX_MESH:
			retVal = new Color( 0.63f, 0.25f, 0.10f, 1f );
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_BOX:
			retVal = new Color( 0.23f, 0.45f, 0.80f, 1f );
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_SPHERE:
			retVal = Color.yellow;
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CAPSULE:
			retVal = Color.white;
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_OTHER:
			retVal = Color.magenta;
			break;
		default:
			break;
		}
		if( !enabled )
		{
			retVal.a = 0.25f;
		}
		else
		{
			retVal.a = 1f;
		}
		return retVal;
	}
	
	/// <summary>
	/// Opaque lit shader with a single tint color, used for enabled colliders.
	/// </summary>
	private const string shaderText =	"Shader \"_GhostSimple\" {\n" +   
	"\tProperties {\n" +  
		"\t\t_Color (\"Main Color\", COLOR) = (1,1,1,1)\n" +
	"\t}\n" +
	"\tSubShader {\n" +  
	"\t\tPass {\n" +  
	"\t\t\tMaterial {\n" +  
	"\t\t\t\tDiffuse [_Color]\n" +  
	"\t\t\t\tAmbient [_Color]\n" +  
	"\t\t\t}\n" +  
	"\t\t\tLighting On\n" +
	"\t\t}\n" +  
	"\t}\n" +  
	"}";

	/// <summary>
	/// Same tint, but drawn in the transparent queue with alpha blending and no back-face culling,
	/// so the 0.25 alpha of disabled colliders shows through.
	/// </summary>
	private const string shaderTextA = 	"Shader \"_GhostBlend\" {\n" +   
	"\tProperties {\n" +
		"\t\t_Color (\"Main Color\", COLOR) = (1,1,1,1)\n" +
	"\t}\n" +  
	"\tSubShader {\n" +  
	"\t\tTags { \"RenderType\" = \"Transparent\" \"Queue\" = \"Transparent\" }\n" +
	"\t\tBlend SrcAlpha OneMinusSrcAlpha\n" +
	"\t\tCull Off\n" +
	"\t\tPass {\n" +
	"\t\t\tMaterial {\n" +  
	"\t\t\t\tDiffuse [_Color]\n" +  
	"\t\t\t\tAmbient [_Color]\n" +  
	"\t\t\t}\n" +  
	"\t\t\tLighting On\n" +
	"\t\t}\n" +  
	"\t}\n" +  
	"}\n";

	/// <summary>
	/// Lazily fills one slot per (baseIdx, enabled) pair. For example, baseIdx 3 with
	/// colliderEnabled false reads slot 3 + 7 = 10. ct is used only when the slot is first created,
	/// so callers must always pair a given baseIdx with the same type, or the cached color will not
	/// match. baseIdx must be 0–6 to stay in range.
	/// </summary>
	public static Material GetCachedColliderTypeMaterial( int baseIdx, CollisionGhostObject.EColliderType ct, bool colliderEnabled )
	{
		if( null == _colliderTypeMaterials )
		{
			_colliderTypeMaterials = new Material[GEOMETRY_COLLIDER_TYPE_COUNT*2];
		}
		int rIdx = baseIdx + (colliderEnabled ? 0 : GEOMETRY_COLLIDER_TYPE_COUNT);
		Material mat = _colliderTypeMaterials[ rIdx ];
		if( null == mat )
		{
			mat = new Material( colliderEnabled ? shaderText : shaderTextA );
			mat.color = GetColliderTypeColor( ct, colliderEnabled );
			_colliderTypeMaterials[ rIdx ] = mat;
		}
		return mat;
	}

	/// <summary>
	/// Maps each enum value to its own numeric slot, which keeps the baseIdx/type pairing
	/// consistent. An out-of-range value returns null.
	/// </summary>
	public static Material GetColliderTypeMaterial( CollisionGhostObject.EColliderType ct, bool colliderEnabled )
	{
		Material retVal = null;
		switch( ct )
		{
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_NONE:
			retVal = GetCachedColliderTypeMaterial(0,ct,colliderEnabled);
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_MESH:
			retVal = GetCachedColliderTypeMaterial(1,ct,colliderEnabled);
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CONVEX_MESH:
			retVal = GetCachedColliderTypeMaterial(2,ct,colliderEnabled);
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_BOX:
			retVal = GetCachedColliderTypeMaterial(3,ct,colliderEnabled);
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_SPHERE:
			retVal = GetCachedColliderTypeMaterial(4,ct,colliderEnabled);
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CAPSULE:
			retVal = GetCachedColliderTypeMaterial(5,ct,colliderEnabled);
			break;
		case CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_OTHER:
			retVal = GetCachedColliderTypeMaterial(6,ct,colliderEnabled);
			break;
		default:
			break;
		}
		return retVal;
	}

	/// <summary>
	/// MeshCollider is split on its convex flag. Box, sphere and capsule colliders get their own
	/// types, and every other Collider subclass falls into OTHER.
	/// </summary>
	public static CollisionGhostObject.EColliderType GetColliderType( Collider collider )
	{
		if( null == collider )
		{
			return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_NONE;
		}
		MeshCollider mc = collider as MeshCollider;
		if( null != mc )
		{
			if( !mc.convex )
			{
				return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_MESH;
			}
			else
			{
				return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CONVEX_MESH;
			}
		}
		if( null != (collider as BoxCollider) )
		{
			return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_BOX;
		}
		if( null != (collider as SphereCollider) )
		{
			return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_SPHERE;
		}
		if( null != (collider as CapsuleCollider) )
		{
			return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CAPSULE;
		}
		return CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_OTHER;
	}
	
	/// <summary>
	/// Add colliderghosts
	/// </summary>
	public static void AddCollisionGhostObjects( GameObject targetGO )
	{
		MeshRenderer[] meshRenderers = targetGO.GetComponentsInChildren<MeshRenderer>();
		
		for( int i=0; i<meshRenderers.Length; i++ )
		{
			if( meshRenderers[i].enabled && null != meshRenderers[i].gameObject )
			{	
				// attach ghost visuals
				{
					CollisionGhostObject ghostComponent = meshRenderers[i].gameObject.GetComponent<CollisionGhostObject>();
					if( null == ghostComponent )
					{
						GameObject collisionGhostGO = new GameObject( "CollisionGhost" );
						CollisionGhostObject cgo = collisionGhostGO.AddComponent<CollisionGhostObject>() as CollisionGhostObject;
						cgo.InitOnce( targetGO, meshRenderers[i].gameObject );
						meshRenderers[i].enabled = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Finds the root object holding all ghosts
	/// </summary>
	public static GameObject GetCollderRootObject(GameObject targetGO)
	{	
		// find root object
		for( int i=0; i<targetGO.transform.childCount; i++ )
		{
			GameObject childGO = targetGO.transform.GetChild(i).gameObject;
			if( childGO.name == COLLIDER_GHOSTS_ROOT_NAME )
			{
				// found root object
				return childGO;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The root is flagged DontSave so it is not written out with the scene. It is placed at world
	/// origin with identity rotation after parenting.
	/// </summary>
	private static GameObject GetOrCreateCollderRootObject( GameObject targetGO )
	{
		GameObject rootObject = GetCollderRootObject( targetGO );
		if( null == rootObject )
		{
			// not found, create new
			rootObject = new GameObject( COLLIDER_GHOSTS_ROOT_NAME );
			rootObject.hideFlags = HideFlags.DontSave;
			rootObject.transform.parent = targetGO.transform;
			rootObject.transform.position = Vector3.zero;
			rootObject.transform.rotation = Quaternion.identity;
			rootObject.transform.localScale = Vector3.one;
		}
		return rootObject;
	}
	
	/// <summary>
	/// Removes all ghosts
	/// </summary>
	public static void DeleteCollisionGhostObjects(GameObject targetGO)
	{
		// find root object
		GameObject rootObject = GetCollderRootObject( targetGO );
		if( null == rootObject )
		{
			return;
		}
			
		CollisionGhostObject[] ghosts = rootObject.GetComponentsInChildren<CollisionGhostObject>();
		
		for( int i=0; i<ghosts.Length; i++ )
		{
			GameObject ghostGO = ghosts[i].gameObject;
			if( null != ghostGO )
			{	
				if( null != ghosts[i].originalObject )
				{
					MeshRenderer mr = ghosts[i].originalObject.GetComponent<MeshRenderer>();
					mr.enabled = true;
				}
				DestroyImmediate( ghostGO );
			}	
		}
			
		if( null != rootObject )
		{
			// destroy empty root object
			DestroyImmediate( rootObject );
		}
	}
	
	/// <summary>
	/// The _initDone guard makes repeat calls no-ops. The ghost is given the original's world
	/// position, rotation and lossyScale before it is parented, so that it lines up with the
	/// original in world space.
	/// </summary>
	private void InitOnce( GameObject targetGO, GameObject forGO )
	{
		if( _initDone || null == forGO )
		{
			return;
		}
		#region init data
		// setup
		originalObject = forGO;
		
		// init transform
		transform.position = forGO.transform.position;
		transform.rotation = forGO.transform.rotation;
		transform.localScale = forGO.transform.lossyScale;

		// attach ghost to ghost root object
		transform.parent = GetOrCreateCollderRootObject(targetGO).transform;
		
		// setup colors for geometry type
		// check geometry type and create color
		Collider originalCollider = forGO.GetComponent<Collider>();
		CollisionGhostObject.EColliderType ct = GetColliderType( originalCollider );
		_hasCollider = null != originalCollider;
		
		// attach mesh renderer component
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>() as MeshRenderer;
		// A collider that exists but is disabled uses the faded material, just like having no
		// collider. For example, with no collider the type is NONE and enabled is false, which
		// gives slot 7.
		Material mat = GetColliderTypeMaterial( ct, _hasCollider ? originalCollider.enabled : false );
		meshRenderer.material = mat;
		
		// do not cast or receive any shadows!
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		
		// attach mesh filter with the mesh of the original object
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		// Shares the original's mesh asset instead of copying it. This assumes the original has a
		// MeshFilter.
		mf.sharedMesh = forGO.GetComponent<MeshFilter>().sharedMesh;

		#endregion
		_initDone = true;
	}
	
	/// <summary>
	/// Create MeshCollider for parent object
	/// </summary>
	public void CreateMeshCollider(bool convex)
	{
		if( this.hasCollider )
		{
			return;
		}
		
		MeshFilter fromMeshFilter = originalObject.GetComponent<MeshFilter>() as MeshFilter;
		Mesh mesh = fromMeshFilter.sharedMesh;
		if( null != mesh )
		{
			MeshCollider mcOrig = originalObject.AddComponent<MeshCollider>() as MeshCollider;
			
			// we can only use convex mesh colliders if there are different normals
			Vector3[] normals = mesh.normals;
			bool needsNonConvex = false;
			// Compares every normal with the first one. The convex flag is applied only when at
			// least one normal differs. With no normals, or identical normals such as a flat quad,
			// the collider stays non-convex.
			for( int i=0; i<normals.Length; i++ )
			{
				if( !normals[i].Equals( normals[0] ) )
				{
					needsNonConvex = true;
					break;
				}
			}
			
			mcOrig.sharedMesh = mesh;
			mcOrig.convex = convex && needsNonConvex;
			Renderer ghostR = GetComponent<Renderer>();
			if( null != ghostR )
			{
				if( convex )
				{
					ghostR.material = GetCachedColliderTypeMaterial( 2, CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_CONVEX_MESH, true );
				}
				else
				{
					ghostR.material = GetCachedColliderTypeMaterial( 1, CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_MESH, true );
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing if the original already has a collider. Mesh bounds are in the mesh's local
	/// space, which is also the collider's local space, so center and size fit the box around the
	/// mesh. The ghost then uses the enabled box material from slot 3.
	/// </summary>
	public void CreateBoxCollider()
	{
		if( this.hasCollider )
		{
			return;
		}
		
		MeshFilter fromMeshFilter = originalObject.GetComponent<MeshFilter>();
		Mesh mesh = fromMeshFilter.sharedMesh;
		if( null != mesh )
		{
			Bounds meshBounds = mesh.bounds;
			BoxCollider bcOrig = originalObject.AddComponent<BoxCollider>() as BoxCollider;
			bcOrig.center = meshBounds.center;
			bcOrig.size = meshBounds.size;
			Renderer ghostR = GetComponent<Renderer>();
			if( null != ghostR )
			{
				ghostR.material = GetCachedColliderTypeMaterial( 3, CollisionGhostObject.EColliderType.GEOMETRY_COLLIDER_TYPE_BOX, true );
			}
		}
	}
}
