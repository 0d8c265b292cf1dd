/*
 * Helpers that prepare the open Unity scene for a level build. They strip cameras and combiners,
 * tag colliders from a texture table, give constructions shared shadow IDs, and build reflection,
 * refraction and shadow ghost copies under named root objects. They also create camera
 * trajectories between the consecutive blockings of each mission that uses the scene. The methods
 * share no fields: they find scene objects by type, name or tag, and every removal goes through
 * DestroySafe so it works both in edit mode and in play mode. Ghost roots are found again by their
 * exact names, so each Generate method and its matching Destroy method must use the same strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LevelBuilderUtility
{
    /// <summary>
    /// Project-relative asset path, with extension, of the hit-info asset; the constant below is
    /// the path to the same asset relative to a Resources folder, without extension, as
    /// Resources.Load expects.
    /// </summary>
    public const string HIT_EFFECT_INFOS_FILE_NAME          = "Assets/Resources/Data/HitInfos.asset";
    public const string RESOURCES_HIT_EFFECT_INFOS_FILE_NAME = "Data/HitInfos";
    /// <summary>
    /// Trajectory objects built by BuildCameraTransitionsNew get this prefix, and that method also
    /// uses it to find and delete the trajectories from an earlier run.
    /// </summary>
    public const string CAMERA_TRANSITION_PREFIX            = "CameraTrajectory_";

    /// <summary>
    /// Destroys the whole GameObject of every camera in the scene, not just the Camera component,
    /// so any children of a camera object go with it.
    /// </summary>
    public static void DeleteAllSceneCameras()
    {
        Camera[] cameras = (Camera[])UnityEngine.Object.FindObjectsOfType(typeof(Camera));
        for (int i = 0; i < cameras.Length; i++)
        {
            var go = cameras[i].gameObject;
            DestroySafe(go);
        }
    }

    /// <summary>
    /// Destroy is deferred and cannot be used outside play mode, so edit-mode calls fall back to
    /// DestroyImmediate. Objects flagged DontSave are also destroyed at once, even in play mode. A
    /// null argument does nothing, so callers may pass the result of a failed GameObject.Find.
    /// </summary>
    public static void DestroySafe( UnityEngine.Object obj )
    {
        if( obj != null )
        {
            if( !Application.isPlaying || obj.hideFlags == HideFlags.DontSave )
            {
                UnityEngine.Object.DestroyImmediate( obj );
            }
            else
            {
                UnityEngine.Object.Destroy( obj );
            }
        }
    }
    
    /// <summary>
    /// Runs each dummy's own Cleanup in array order; a null array or a null entry throws.
    /// </summary>
    public static void ProcessDummyObjects( BaseDesignDummy[] designObjects )
    {
        foreach( BaseDesignDummy designObject in designObjects )
        {
            designObject.Cleanup();
        }
    }

    /// <summary>
    /// Loads the hit-info table from Resources and tags colliders with it; if the asset cannot be
    /// loaded as TextureHitInfos, no collider is touched.
    /// </summary>
    public static void ProcessTaggingObjectsPlayMode()
    {
        TextureHitInfos hitInfos = Resources.Load( RESOURCES_HIT_EFFECT_INFOS_FILE_NAME, typeof( TextureHitInfos ) ) as TextureHitInfos;

        if( hitInfos == null )
        {
            return;
        }

        ProcessTaggingObjects( hitInfos );
    }

    /// <summary>
    /// For each collider whose renderer has a shared material with a main texture, finds the first
    /// table entry whose textureName equals that texture's name and copies the entry's tag onto the
    /// collider's GameObject. Objects without a match keep their current tag. Example: a collider
    /// whose material uses texture "brick01" gets the tag of the first entry named "brick01".
    /// </summary>
    public static void ProcessTaggingObjects( TextureHitInfos instanceTextureHitInfos )
    {
        Collider[] colliders = UnityEngine.Object.FindObjectsOfType( typeof(UnityEngine.Collider) ) as Collider[];

        foreach( Collider collider in colliders)
        {
            Renderer rend = collider.gameObject.renderer;
            
            if( rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null)
            {
                continue;
            }
            
            // Ignore AnimatedReflection ghosts object tags (external conditions: Editor script Toolkit.ReplaceReflectionCameras.cs)
            if( collider.gameObject.tag == "WaterReflectionGhost" || collider.gameObject.tag == "WaterReflectionRefractionGhost" ||  collider.gameObject.tag == "WaterRefractionGhost" )
            {
                continue;
            }

            // The comparison is an exact, case-sensitive string match on the texture asset name.
            TextureHitInfo hitInfo = instanceTextureHitInfos.textureHitInfos.Find( t => t.textureName.Equals( rend.sharedMaterial.mainTexture.name ) );

            if( hitInfo != null )
            {
                collider.gameObject.tag = hitInfo.tag;
            }
        }
    }

    /// <summary>
    /// Builds a new mesh that keeps only positions, the two UV sets and the triangle indices of the
    /// source. Normals, tangents and colors are dropped. Mesh.triangles merges every submesh, so
    /// the copy has a single submesh. If the source has no UVs, the matching array stays filled
    /// with zero vectors of vertex length.
    /// </summary>
    public static Mesh OptimizeMesh( Mesh sourceMesh )
    {
        Mesh optimizedMesh = new Mesh();
        optimizedMesh.name = sourceMesh.name;

        optimizedMesh.Clear();

        Vector3[] tempVertices = new Vector3[ sourceMesh.vertexCount ];
        Vector2[] tempUVs = new Vector2[ sourceMesh.vertexCount ];
        Vector2[] tempUVs1 = new Vector2[ sourceMesh.vertexCount ];

        int[] tempTriangles = new int[ sourceMesh.triangles.Length ];

        sourceMesh.vertices.CopyTo( tempVertices, 0 );
        sourceMesh.uv.CopyTo( tempUVs, 0 );
        sourceMesh.uv1.CopyTo( tempUVs1, 0 );

        // Vertices must be assigned before triangles, because Unity rejects triangle indices that
        // point past the current vertex count.
        optimizedMesh.vertices = tempVertices; // non-transformed vertices
        optimizedMesh.uv = tempUVs;
        optimizedMesh.uv1 = tempUVs1;

        optimizedMesh.normals = null;
        optimizedMesh.tangents = null;
        optimizedMesh.colors = null;

        sourceMesh.triangles.CopyTo( tempTriangles, 0 );

        optimizedMesh.triangles = tempTriangles;
        optimizedMesh.Optimize();

        return optimizedMesh;
    }

    /// <summary>
    /// Swaps the combiner's mesh for the stripped copy from OptimizeMesh; the GameObject must have
    /// a MeshFilter.
    /// </summary>
    public static void OptimizeCombiner( GameObject islandsCombiner )
    {
        Mesh optimizedMesh = OptimizeMesh( islandsCombiner.GetComponent<MeshFilter>().mesh );

        // override the islands combiner mesh with an optimized mesh
        islandsCombiner.GetComponent<MeshFilter>().mesh = optimizedMesh;
    }

    /// <summary>
    /// Gives every Construction a shadow ID. Constructions that lie on the same plane share one ID,
    /// and roofs that sit at the same height share one. Only constructions whose ShadowIDInt is -1
    /// get a new ID; forceRegenerate first resets all of them to -1. CalcShadowIDColor runs for
    /// every construction, whether or not its ID changed.
    /// </summary>
    public static void GenerateShadowIDs( bool forceRegenerate )
    {
        Construction[] constructions = UnityEngine.Object.FindObjectsOfType( typeof(Construction) ) as Construction[];
        int[] shadowIDs = new int[ constructions.Length ];

        // Each slot is drawn independently, so two slots may hold the same value.
        for( int i = 0; i < shadowIDs.Length; ++i )
        {
            shadowIDs[ i ] = UnityEngine.Random.Range( 0, Construction.MAX_SHADOW_ID_COUNT - 2 ); // 1st and last shadow IDs are reserved and can't be picked.
        }

        // shuffle
        for( int i = 0; i < constructions.Length; ++i )
        {
            for( int j = 0; j < constructions.Length; ++j )
            {
                int r1 = UnityEngine.Random.Range( 0, constructions.Length );
                int r2 = UnityEngine.Random.Range( 0, constructions.Length );
                int temp = shadowIDs[ r1 ];
                shadowIDs[ r1 ] = shadowIDs[ r2 ];
                shadowIDs[ r2 ] = temp;
            }

            if( forceRegenerate )
            {
                constructions[ i ].ShadowIDInt = -1;
            }
        }

        // Constructions get IDs in array order. The first unassigned one in a group takes
        // shadowIDs[i] and passes it to every later unassigned one that matches it, so those later
        // ones are skipped when the loop reaches them.
        for( int i = 0; i < constructions.Length; ++i )
        {
            if( constructions[ i ].ShadowIDInt == -1 )
            {
                constructions[ i ].ShadowIDInt = shadowIDs[ i ];
                
                var bIsRoof = constructions[ i ].name.Contains( "roof" );
                Vector3 pivot1 = Vector3.zero;
                // Plane1 passes through the centre of the construction's hierarchy with the
                // construction's up axis as normal. If no centre can be computed, the construction
                // keeps its own ID and shares it with no one.
                if( Utils.HierarchyCenter( constructions[ i ].gameObject, ref pivot1 ) )
                {
                    Plane plane1 = new Plane( constructions[ i ].transform.up, pivot1 );
                    
                    // add all hierarchies with same normal and distance to plane
                    for( int j = i + 1; j < constructions.Length; ++j )
                    {
                        if( constructions[ j ].ShadowIDInt != -1 )
                        {
                            continue;   //skip already generated ids
                        }
                        
                        var bIsRoof2 = constructions[ j ].name.Contains( "roof" );
                        // Roof status comes only from the lowercase substring "roof" in the object
                        // name, so "Roof_A" counts as a wall or floor.
                        if( bIsRoof != bIsRoof2 )
                        {
                            continue;   //roofs are apart from walls and ground levels
                        }
                        
                        if( bIsRoof && bIsRoof2 )
                        {
                            //special hack for roofs, ids differ only by height
                            if( Mathf.Approximately( constructions[i].transform.position.y, constructions[j].transform.position.y ) )
                            {
                                constructions[j].ShadowIDInt = shadowIDs[i];
                            }
                        }
                        else
                        {
                            Vector3 pivot2 = Vector3.zero;
                            if( Utils.HierarchyCenter( constructions[ j ].gameObject, ref pivot2 ) )
                            {
                                Plane plane2 = new Plane( constructions[ j ].transform.up, pivot2 );
                                // Normals must be within about 11 degrees of parallel, facing
                                // either way. Unity stores plane distance as -dot(normal, point).
                                // For a plane through y=5 with normal up, distance is -5; with the
                                // normal down through the same point it is +5. The sum is then 0,
                                // which is under 0.2, so opposite-facing walls on the same surface
                                // also match.
                                if( ( Mathf.Abs( Vector3.Dot( plane1.normal, plane2.normal ) ) > 0.98f ) && (( Mathf.Abs( plane1.distance - plane2.distance ) < 0.2f ) || ( Mathf.Abs( plane1.distance + plane2.distance ) < 0.2f )) )
                                {
                                    constructions[ j ].ShadowIDInt = shadowIDs[ i ];
                                }
                            }
                        }
                    }
                }
            }

            constructions[ i ].CalcShadowIDColor();
        }
    }

    /// <summary>
    /// Removes both water ghost roots, and all their ghost children with them, by the names
    /// GenerateWaterReflectionGhosts gives them; GameObject.Find sees only active objects.
    /// </summary>
    public static void DestroyWaterReflectionGhosts()
    {
        GameObject reflectionGhostsRoot = GameObject.Find( "WaterReflectionGhostsRoot" );
        GameObject refractionGhostsRoot = GameObject.Find( "WaterRefractionGhostsRoot" );

        if( reflectionGhostsRoot != null )
        {
            DestroySafe( reflectionGhostsRoot );
        }

        if( refractionGhostsRoot != null )
        {
            DestroySafe( refractionGhostsRoot );
        }
    }

    /// <summary>
    /// Removes the root made by GenerateShadowGhosts, together with every shadow ghost under it.
    /// </summary>
    public static void DestroyShadowGhosts()
    {
        GameObject reflectionGhostsRoot = GameObject.Find( "ShadowGhostsRoot" );

        if( reflectionGhostsRoot != null )
        {
            DestroySafe( reflectionGhostsRoot );
        }
    }

    /// <summary>
    /// Calls EnableVisualize on every DesignDummy in the scene; HideDesignView below reverses it
    /// with DisableVisualize.
    /// </summary>
    public static void ShowDesignView()
    {
        DesignDummy[] designDummies = UnityEngine.Object.FindObjectsOfType( typeof(DesignDummy) ) as DesignDummy[];

        foreach( DesignDummy designDummy in designDummies )
        {
            designDummy.EnableVisualize();
        }
    }

    public static void HideDesignView()
    {
        DesignDummy[] designDummies = UnityEngine.Object.FindObjectsOfType( typeof(DesignDummy) ) as DesignDummy[];

        foreach( DesignDummy designDummy in designDummies )
        {
            designDummy.DisableVisualize();
        }
    }

    /// <summary>
    /// Clones the GameObject of every MeshRenderer under each source object, children included,
    /// into ghostsRoot on the given layer. Colliders, Animation components and Construction scripts
    /// are removed from each clone, so ghosts keep only rendering and cast or receive no shadows.
    /// </summary>
    private static void CreateReflectionRefractionGhosts( GameObject[] gObjs, GameObject ghostsRoot, int reflLayer )
    {
        for( int i = 0; i < gObjs.Length; ++i )
        {
            MeshRenderer[] meshRenderers = gObjs[ i ].GetComponentsInChildren<MeshRenderer>();

            foreach( MeshRenderer mr in meshRenderers )
            {
                GameObject goRefl = UnityEngine.Object.Instantiate( mr.gameObject ) as GameObject;
                goRefl.name = "WaterReflectionGhost " + mr.gameObject.name;
                goRefl.renderer.enabled = true;
                goRefl.renderer.receiveShadows = false;
                goRefl.renderer.castShadows = false;

                if( goRefl.collider )
                {
                    goRefl.collider.enabled = false;
                    DestroySafe( goRefl.collider );
                }

                if( goRefl.animation )
                {
                    goRefl.animation.enabled = false;
                    DestroySafe( goRefl.animation );
                }

                Construction construction = goRefl.GetComponent<Construction>();

                if( construction != null )
                {
                    construction.enabled = false;
                    DestroySafe( construction );
                }

                // The clone is reparented under the root, so its world position, rotation and
                // lossy scale are copied from the source renderer to keep it exactly in place.
                goRefl.layer = reflLayer;
                goRefl.transform.parent = ghostsRoot.transform;
                goRefl.transform.position = mr.transform.position;
                goRefl.transform.rotation = mr.transform.rotation;
                Util.SetScale( goRefl.transform, mr.transform.lossyScale.x, mr.transform.lossyScale.y, mr.transform.lossyScale.z );
            }
        }
    }

    /// <summary>
    /// Rebuilds the reflection and refraction ghost roots from scratch, each with a MeshCombine
    /// that may destroy the objects it bakes. Objects tagged WaterReflectionRefractionGhost are
    /// cloned into both roots; the other two tags go to one root each. Tags must already be set,
    /// for example by ProcessTaggingObjects, before this runs.
    /// </summary>
    public static void GenerateWaterReflectionGhosts()
    {
        GameObject reflectionGhostsRoot = GameObject.Find( "WaterReflectionGhostsRoot" );
        GameObject refractionGhostsRoot = GameObject.Find( "WaterRefractionGhostsRoot" );

        // just for safety
        if( reflectionGhostsRoot != null || refractionGhostsRoot != null )
        {
            DestroySafe( reflectionGhostsRoot );
            DestroySafe( refractionGhostsRoot );
        }

        reflectionGhostsRoot = new GameObject( "WaterReflectionGhostsRoot" );
        Util.SetLayer( reflectionGhostsRoot, LayerMask.NameToLayer( "WaterReflectionGhost" ) );

        MeshCombine comb1 = reflectionGhostsRoot.AddComponent<MeshCombine>();
        comb1.AllowToDestroyBakedObjects = true;

        refractionGhostsRoot = new GameObject( "WaterRefractionGhostsRoot" );
        Util.SetLayer( refractionGhostsRoot, LayerMask.NameToLayer( "WaterRefractionGhost" ) );

        MeshCombine comb2 = refractionGhostsRoot.AddComponent<MeshCombine>();
        comb2.AllowToDestroyBakedObjects = true;

        GameObject[] reflGhostsReflection        = GameObject.FindGameObjectsWithTag( "WaterReflectionGhost" );
        GameObject[] reflGhostsReflectionRefraction = GameObject.FindGameObjectsWithTag( "WaterReflectionRefractionGhost" );
        GameObject[] reflGhostsRefraction        = GameObject.FindGameObjectsWithTag( "WaterRefractionGhost" );

        CreateReflectionRefractionGhosts( reflGhostsReflection, reflectionGhostsRoot, LayerMask.NameToLayer( "WaterReflectionGhost" ) );
        CreateReflectionRefractionGhosts( reflGhostsReflectionRefraction, reflectionGhostsRoot, LayerMask.NameToLayer( "WaterReflectionGhost" ) );

        CreateReflectionRefractionGhosts( reflGhostsReflectionRefraction, refractionGhostsRoot, LayerMask.NameToLayer( "WaterRefractionGhost" ) );
        CreateReflectionRefractionGhosts( reflGhostsRefraction, refractionGhostsRoot, LayerMask.NameToLayer( "WaterRefractionGhost" ) );
    }

    /// <summary>
    /// Clones a renderer's GameObject onto the Shadow layer under the shadow root at the same world
    /// position and rotation. Scale is not copied here, so the clone keeps the source's local
    /// scale.
    /// </summary>
    private static void CreateShadowGhost( GameObject ghostsRoot, MeshRenderer mr )
    {
        GameObject goShadow = UnityEngine.Object.Instantiate( mr.gameObject ) as GameObject;
        goShadow.name = "ShadowGhost Item";
        goShadow.layer = LayerMask.NameToLayer( "Shadow" );

        goShadow.transform.parent = ghostsRoot.transform;
        goShadow.transform.position = mr.transform.position;
        goShadow.transform.rotation = mr.transform.rotation;
    }

    /// <summary>
    /// Depth-first walk: children are handled before the node itself. Only nodes with an enabled
    /// MeshRenderer and at least one shared material get a ghost.
    /// </summary>
    private static void CreateShadowGhostsForAllRenderers( GameObject ghostsRoot, Transform tr )
    {
        for( int i = 0; i < tr.childCount; ++i )
        {
            CreateShadowGhostsForAllRenderers( ghostsRoot, tr.GetChild( i ) );
        }

        MeshRenderer mr = tr.renderer as MeshRenderer;

        if( mr != null && mr.enabled && mr.sharedMaterials.Length > 0 )
        {
            CreateShadowGhost( ghostsRoot, mr );
        }
    }

    /// <summary>
    /// Rebuilds ShadowGhostsRoot and makes shadow ghosts for every renderer under any MeshCombine
    /// in the scene. The water ghost roots also carry a MeshCombine, so if they exist when this
    /// runs, their ghosts get shadow ghosts too. The new root has no MeshCombine, so it is never
    /// walked itself.
    /// </summary>
    public static void GenerateShadowGhosts()
    {
        GameObject shadowsGhostsRoot = GameObject.Find( "ShadowGhostsRoot" );

        // just for safety
        if( shadowsGhostsRoot != null )
        {
            DestroySafe( shadowsGhostsRoot );
        }

        shadowsGhostsRoot = new GameObject( "ShadowGhostsRoot" );

        MeshCombine[] meshCombine = UnityEngine.Object.FindObjectsOfType( typeof(MeshCombine) ) as MeshCombine[];

        for( int i = 0; i < meshCombine.Length; ++i )
        {
            CreateShadowGhostsForAllRenderers( shadowsGhostsRoot, meshCombine[ i ].transform );
        }
    }

    /// <summary>
    /// Swaps the shader on every shared material that uses "Bumped Specular". Shared materials are
    /// assets, so the change reaches every renderer that uses them, not just this scene.
    /// </summary>
    public static void FixupSubstanceMaterialsShader()
    {
        MeshRenderer[] meshRenderers = UnityEngine.Object.FindObjectsOfType( typeof(MeshRenderer) ) as MeshRenderer[];

        for( int i = 0; i < meshRenderers.Length; ++i )
        {
            MeshRenderer mr = meshRenderers[ i ];

            if( mr )
            {
                Material[] materials = mr.sharedMaterials;
                foreach( Material mtl in materials )
                {
                    if( mtl && mtl.shader.name == "Bumped Specular" )
                    {
                        // Shader.Find returns null if this shader is not in the project or build.
                        mtl.shader = Shader.Find( "DD2/NormalMap_Specular1DirectionalLight" );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Project-relative prefab paths, with extension, unlike the Resources-relative path used by
    /// Resources.Load above.
    /// </summary>
    public static string[] TUTORIAL_FILE_NAMES = {
      @"Assets/Resources/Prefabs/TutorialFirstCombat3.prefab",
      @"Assets/Resources/Prefabs/TutorialInShop.prefab",
      @"Assets/Resources/Prefabs/TutorialTagging.prefab"
    };
    
    /// <summary>
    /// Returns the design variant of a scene under "Regions" if that file exists, else the scene
    /// path itself. Any other path gives an empty string. Example: "Assets/Regions/Port.unity"
    /// gives "Assets/Regions/Port_design.unity" if that file exists on disk.
    /// </summary>
    public static string DesignScenePath( string scenePath )
    {
        string path = string.Empty;
        
        if( scenePath.Contains( "Regions" ) )
        {
            string designScenePath = scenePath.Substring( 0, scenePath.LastIndexOf( "." ) ) + "_design.unity";
            
            if( File.Exists( Path.GetFullPath( designScenePath ) ) )
            {
                path = designScenePath;
            }
            else
            {
                path = scenePath;
            }
        }
        
        return path;
    }

    /// <summary>
    /// Destroys every SceneCombiner object and every camera object named exactly "Main Camera";
    /// other cameras are kept.
    /// </summary>
    public static void DestroySceneCombiners()
    {
        SceneCombiner[] activeCombiners = UnityEngine.Object.FindObjectsOfType<SceneCombiner>();
        foreach( SceneCombiner combiner in activeCombiners ) {
            DestroySafe( combiner.gameObject );
        }
        
        Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>();
        foreach( Camera cam in cameras ) {
            
            if( cam.name == "Main Camera" ) {
                DestroySafe( cam.gameObject );
            }
        }
    }

	/// <summary>
	/// Deletes every trajectory with the prefix, then builds one trajectory for each consecutive
	/// pair of blockings in each mission whose scene name matches case-insensitively. Returns true
	/// if at least one trajectory was created, and false at once if the scene has no blockings.
	/// </summary>
	public static bool BuildCameraTransitionsNew( string sceneName ) {

      bool anyAdded = false;

      List<Blocking> blockings = null;

  		// In play mode the blockings come from the LevelRoot's list, which requires a LevelRoot to
  		// exist. In edit mode every Blocking in the scene is used.
  		if( Application.isPlaying ) {
  			LevelRoot levelRoot = UnityEngine.Object.FindObjectOfType<LevelRoot>();
  			blockings	= levelRoot._blockings;
  		}
  		else {
  	        blockings = new List<Blocking>( UnityEngine.Object.FindObjectsOfType<Blocking>() );
  	    }

      if (blockings.Count == 0) {
          return false;
      }

      List<Trajectory> trajectories = new List<Trajectory>( UnityEngine.Object.FindObjectsOfType<Trajectory>() );

      // First we have to delete all the pre-existing transitions
      for( int i = 0; i < trajectories.Count; i++) {
          
          if (trajectories[i].name.StartsWith(CAMERA_TRANSITION_PREFIX)) {
              DestroySafe( trajectories[i].gameObject );
          }
      }

      // each mission should have a path
      List<MissionData> missions = Singleton<MissionsHelper>.Instance.MissionConfig.items;
      List<string> transitions = new List<string>();

      for( int i = 0; i < missions.Count; ++i ) {
          
          if (missions[i].SceneName.ToLower() == sceneName.ToLower() ) {

              bool hasCamTransitionTrajectories = missions[i].CamTransitionTrajectories != null && missions[i].CamTransitionTrajectories.Length > 0;
              bool hasBlockings = missions[i].BlockingsList != null && missions[i].BlockingsList.Length > 1;

              if ( hasCamTransitionTrajectories && hasBlockings) { 

                  // Each pair needs its own trajectory name. Example: 4 blockings form 3 pairs, so
                  // 2 names give 2 + 1 < 4 and the whole mission is skipped.
                  if (missions[i].CamTransitionTrajectories.Length + 1 < missions[i].BlockingsList.Length) {
                      continue;
                  }

                  for (int j = 0; j < missions[i].BlockingsList.Length - 1; ++j) {

                      string from = missions[i].BlockingsList[j];

                      string to = missions[i].BlockingsList[j + 1];

                      string trajectoryName = CAMERA_TRANSITION_PREFIX + missions[i].CamTransitionTrajectories[j];

                      // Names are kept across missions, so if two missions name the same
                      // trajectory, only the first one builds it.
                      if (transitions.Contains(trajectoryName)) {
                          continue;
                      }
                      
                      Blocking b_from = blockings.Find( bl => bl.gameObject.name == from );
                      Blocking b_to = blockings.Find( bl => bl.gameObject.name == to );
                      
                      if( b_from == null || b_to == null ) {
                          continue;
                      }
                      
                      // Pairs where either blocking is missing, or has no usable vantage point,
                      // are skipped without a trajectory.
                      VantagePoint sourceVantagePoint = GeneralVantagePoint( b_from );
                      VantagePoint destinationVantagePoint = GeneralVantagePoint( b_to );
                      
                      if( sourceVantagePoint == null || destinationVantagePoint == null ) {
                          continue;
                      }

                      Transform source = sourceVantagePoint.transform;
                      Transform destination = destinationVantagePoint.transform;

  		                GameObject trajectoryBuilderObj = new GameObject("CameraTrajectoryBuilder");
                      CameraTrajectoryBuilder builder = trajectoryBuilderObj.AddComponent<CameraTrajectoryBuilder>();
                      builder.Source = source;
                      builder.Destination = destination;
                      builder.ShowDebugInfo = false;
                      
                      if ( builder.Source != null && builder.Destination != null ) {

                          // The same local offset is turned into world space at both vantage
                          // points, so the camera path starts and ends at the same place relative
                          // to each point.
                          Vector3 transformtion = new Vector3( 0.660f, 1.05f, -2.77f );
                          Trajectory trajectory = builder.CreateTrajectory(
                              source.TransformPoint(transformtion),
                              source.rotation,
                              destination.TransformPoint(transformtion),
                              destination.rotation
                              );
                          
                          trajectory.gameObject.name = trajectoryName;
                          transitions.Add(trajectoryName);
                          anyAdded = true;
                      }

  		                // The builder is only a temporary tool; the trajectory it returned stays
  		                // in the scene after the builder object is destroyed.
  		                LevelBuilderUtility.DestroySafe( trajectoryBuilderObj );
                  }
              }
          }
      }
      return anyAdded;
  }
    
    /// <summary>
    /// Older variant that names each trajectory "from to" after the pair of blocking names. It
    /// reads MissionDatas and deletes nothing. A pair is skipped if a trajectory with that name
    /// already exists, so existing ones are kept and only missing pairs are built. Returns nothing.
    /// </summary>
    public static void BuildCameraTransitions(string sceneName)
    {
  		List<Blocking> blockings = null;

  		if( Application.isPlaying )
  		{
  			LevelRoot levelRoot = UnityEngine.Object.FindObjectOfType<LevelRoot>();
  			blockings	= levelRoot._blockings;
  		}
  		else
  		{
  	        blockings = new List<Blocking>( UnityEngine.Object.FindObjectsOfType<Blocking>() );
  	    }

        List<Trajectory> trajectories = new List<Trajectory>( UnityEngine.Object.FindObjectsOfType<Trajectory>() );

        // each mission should have a path
        List<MissionData> missions = Singleton<MissionsHelper>.Instance.MissionDatas;
        List<TransitionInfo> transitions = new List<TransitionInfo>();

        for( int i = 0; i < missions.Count; ++i ) {

            if (missions[i].BlockingsList != null && missions[i].BlockingsList.Length > 1 && missions[i].SceneName.ToLower() == sceneName.ToLower() ) {

                for (int j = 0; j < missions[i].BlockingsList.Length - 1; ++j) {

                    string from = missions[i].BlockingsList[j];
                    string to = missions[i].BlockingsList[j + 1];
                    string trajectoryName = from + " " + to;
                    
                    // Deduplication is by the exact (from, to) pair, so A→B and B→A become two
                    // separate trajectories.
                    if( transitions.Find(ti => ti.@from == from && ti.to == to) != null ) {
                        continue;   // already added the path between the 2 blockings
                    }
                    
                    // Recording the pair even when its trajectory already exists stops later
                    // missions from checking it again.
                    if( null != trajectories.Find(t => t.name == trajectoryName) ) {
                        transitions.Add( new TransitionInfo(from, to) );
                        continue;   // transition already exists
                    }
                    
                    Blocking b_from = blockings.Find( bl => bl.gameObject.name == from );
                    Blocking b_to = blockings.Find( bl => bl.gameObject.name == to );
                    
                    if( b_from == null || b_to == null ) {
                        continue;
                    }
                    
                    VantagePoint sourceVantagePoint = GeneralVantagePoint( b_from );
                    VantagePoint destinationVantagePoint = GeneralVantagePoint( b_to );

                    if( sourceVantagePoint == null || destinationVantagePoint == null) {
                        continue;
                    }


                    Transform source = sourceVantagePoint.transform;
                    Transform destination = destinationVantagePoint.transform;
                    
                    GameObject trajectoryBuilderObj = new GameObject("CameraTrajectoryBuilder");
                    CameraTrajectoryBuilder builder = trajectoryBuilderObj.AddComponent<CameraTrajectoryBuilder>();
                    builder.Source = source;
                    builder.Destination = destination;
                    builder.ShowDebugInfo = false;

                    if( builder.Source != null && builder.Destination != null ) {

                        Vector3 transformtion = new Vector3( 0.660f, 1.05f, -2.77f );
                        Trajectory trajectory = builder.CreateTrajectory(
                            source.TransformPoint(transformtion),
                            source.rotation,
                            destination.TransformPoint(transformtion),
                            destination.rotation
                        );
                              
                        trajectory.gameObject.name = b_from.name + " " + b_to.name;
                        transitions.Add( new TransitionInfo(from, to) );
                    }
                    
                    LevelBuilderUtility.DestroySafe( trajectoryBuilderObj );
                }

            }
        }
    }
    
    /// <summary>
    /// Picks the vantage point that ends a camera transition. The first non-null point marked
    /// arrivable wins. If there is none, it takes the point whose id equals half the count, rounded
    /// down: with 5 points that is id 2. Otherwise it returns element 0, which may itself be null,
    /// and callers skip the pair in that case.
    /// </summary>
    private static VantagePoint GeneralVantagePoint( Blocking blocking ) {
        
        if (blocking.VantagePoints.Length == 0) {
            Debug.Log( "Error: no vantage points vantage point in blocking " + blocking.name + " in scene " + Application.loadedLevelName );
            return null;
        }
        
        foreach( VantagePoint vp in blocking.VantagePoints ) {

            if( vp == null ) {
                Debug.Log( "Error: there are null vantage point in blocking " + blocking.name + " in scene " + Application.loadedLevelName);
            }
            else if( vp.ArrivableVantagePoint ) {
                return vp;
            }
        }

        int defaultId = blocking.VantagePoints.Length / 2;

        if( blocking.VantagePoints != null ) {
            foreach( VantagePoint vp in blocking.VantagePoints ) {
                if( vp != null && vp.id == defaultId ) {
                    return vp;
                }
            }
        }

        return blocking.VantagePoints[ 0 ];
    }

    /// <summary>
    /// Turns the child named "BoxCollider", then "BoxCollider 1", "BoxCollider 2" and so on, into
    /// invisible, kinematic box colliders without gravity. The search stops at the first missing
    /// number, so a gap in the numbering hides every later box. Each object found is activated and,
    /// if a list is given, added to it.
    /// </summary>
    public static void ReplaceBoxMeshesWithColliders(Transform parent, List<GameObject> collectList)
    {
        if (parent == null)
        {
            return;
        }

        string boxColliderName = "BoxCollider";
        int i = 0;
        Transform boxColliderTransform = Utils.FindTransform(parent, boxColliderName);
        while (boxColliderTransform != null)
        {
            GameObject go = boxColliderTransform.gameObject;
            if (collectList != null)
            {
                collectList.Add(go);
            }
            go.SetActive(true);
            Rigidbody rigidBody = boxColliderTransform.gameObject.AddComponent<Rigidbody>();
            if (rigidBody != null)
            {
                rigidBody.useGravity = false;
                rigidBody.isKinematic = true;
            }

            // The BoxCollider is added while the renderer still exists, because Unity sizes a new
            // BoxCollider to the renderer's bounds; only after that is the mesh renderer removed.
            BoxCollider collider = boxColliderTransform.gameObject.AddComponent<BoxCollider>();
            if (collider != null)
            {
                MeshRenderer mr = boxColliderTransform.renderer as MeshRenderer;
                UnityEngine.Object.Destroy(mr);
            }
            boxColliderTransform = Utils.FindTransform(parent, boxColliderName + " " + (++i));
        }
    }

    /// <summary>
    /// Makes sure the LevelRoot carries each required gameplay component and that one GameInput,
    /// PowerupRoot and AIFactory exist in the scene. Every step checks first, so repeat calls add
    /// nothing. Without a LevelRoot it does nothing at all.
    /// </summary>
    public static void InstantiateCommonPrefabs()
    {
        LevelRoot level = UnityEngine.Object.FindObjectOfType<LevelRoot>();

        if( level != null )
        {
            if( level.GetComponent<LevelComponents>() == null )
            {
                level.gameObject.AddComponent<LevelComponents>();
            }

            if( level.GetComponent<LevelRootCoversController>() == null )
            {
                level.gameObject.AddComponent<LevelRootCoversController>();
            }

            if( level.GetComponent<GameplayTimeManager>() == null )
            {
                level.gameObject.AddComponent<GameplayTimeManager>();
            }

            if( level.GetComponent<WinLoseProcessor>() == null )
            {
                level.gameObject.AddComponent<WinLoseProcessor>();
            }

            if( level.GetComponent<WinLoseConditionChecker>() == null )
            {
                level.gameObject.AddComponent<WinLoseConditionChecker>();
            }

            if( level.GetComponent<AIWatcher>() == null )
            {
                level.gameObject.AddComponent<AIWatcher>();
            }

            if( level.GetComponent<AIAllySpawnSystem>() == null )
            {
                level.gameObject.AddComponent<AIAllySpawnSystem>();
            }

            // The scene-wide managers are searched for across the whole scene, not on the
            // LevelRoot, and are created through the helper only if none is found.
            if( UnityEngine.Object.FindObjectOfType<GameInput>() == null )
            {
                GameInput input = Utils.Helper_InstantiateIfNotPresent<GameInput>();
            }

            if( UnityEngine.Object.FindObjectOfType<PowerupRoot>() == null )
            {
                PowerupRoot powerup = Utils.Helper_InstantiateIfNotPresent<PowerupRoot>();
            }

            if( UnityEngine.Object.FindObjectOfType<AIFactory>() == null )
            {
                AIFactory powerup = Utils.Helper_InstantiateIfNotPresent<AIFactory>();
            }
        }
    }
}
