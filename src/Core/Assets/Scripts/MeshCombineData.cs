/*
 * Collects the readable, active meshes under a parent, groups their submeshes by material, and
 * merges each material's geometry into one new child object. BuildData walks the MeshFilters and
 * records one MeshInstance per object under a key made of the mesh and its material set. It also
 * lists, for each material, the parts (mesh key plus submesh index) that use it. Combine2 and
 * Combine2Coroutine read both maps, pass each material's parts and their instances to
 * MeshCombineUtility2.CombineMeshInstances, and parent the result under the same transform. Init
 * can instead rebuild both maps from the serialized parallel key/value lists, which skips
 * BuildData; DestroyBakedObjects runs last, removing the source renderers and releasing every map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Класс для объединения мешей
/// </summary>
[System.Serializable]
public class MeshCombineData
{
	#region Структуры и константы

	/// <summary>
	/// Имя объекта у который будут объединен мэш
	/// </summary>
	public const string COMBINED_MESH_OBJECT_NAME = "Combined mesh";

    /// <summary>
    /// Структура для создания MeshInstance
    /// </summary>
    public struct MeshInstance
    {
        /// <summary>
        /// Transform from the source object's space into the parent's local space, as built by
        /// BuildData.
        /// </summary>
        public Matrix4x4 Matrix;
        /// <summary>
        /// Determinant of the object's world matrix; it is negative when the transform mirrors the
        /// geometry.
        /// </summary>
        public float CrossSign;
        public Vector3 ShadowId;
        public Vector2 UVTile;
        public Vector2 UVOffset;
        public Vector2 LightmapUVOffset;
        public Vector2 LightmapUVScale;
    }

    /// <summary>
    /// Структура для контенера материалов
    /// </summary>
    [System.Serializable]
    class MaterialsList
    {
        /// <summary>
        /// Materials in renderer order, so index i is the material of submesh i.
        /// </summary>
        [SerializeField]
        Material[] _materials;

        public Material[] Materials {
            get {
                return _materials;
            }
        }

        public MaterialsList(Material[] materials) {
            _materials = materials;
        }

        /// <summary>
        /// Two lists are equal only when both arrays are non-null, have the same length and hold
        /// the same material at every index; two null arrays are not equal.
        /// </summary>
        public override bool Equals(System.Object obj) {

            bool result = false;

            MaterialsList other = obj as MaterialsList;
            if (other != null && _materials != null && other.Materials != null  &&_materials.Length == other.Materials.Length) {
                int i=0;
                for (; i < _materials.Length; i++) {
                    if (_materials[i] != other.Materials[i]){
                        break;
                    }
                }
                if (i == _materials.Length){
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Starts at -1 and XORs in i * 997 and each material's hash. For [A, B] the result is -1 ^
        /// 0 ^ h(A) ^ 997 ^ h(B), so [B, A] gets the same hash and only Equals tells them apart. A
        /// null array hashes to 0.
        /// </summary>
        public override int GetHashCode() {
            int hash = 0;
            if (_materials != null) {
                hash = -1;
                for (int i = 0; i < _materials.Length; i++) {
                    hash ^= i * 997;
                    if (null != _materials[i])
                        hash ^= _materials[i].GetHashCode();
                }
            }
            return hash;
        }
    }

    /// <summary>
    /// Структура для hash mesh и материалов
    /// </summary>
    [System.Serializable]
    class MeshWithMaterials {
        public Mesh mesh;
        public MaterialsList materialsList;

        public MeshWithMaterials(Mesh mesh, Material[] materials) {
            this.mesh = mesh;
            this.materialsList = new MaterialsList(materials);
        }

        /// <summary>
        /// Value equality on mesh and material set lets a separately created key with the same mesh
        /// and materials find the same dictionary entry.
        /// </summary>
        public override bool Equals(System.Object obj) {
            bool result = false;
            MeshWithMaterials other = obj as MeshWithMaterials;

            if (other != null && mesh == other.mesh && materialsList.Equals(other.materialsList)) {
                result = true;
            }

            return result;
        }

        public override int GetHashCode() {
            int hash = materialsList.GetHashCode();
            if (mesh != null)
                hash ^= mesh.GetHashCode();
            return hash;
        }
    }

    /// <summary>
    /// Серилизуемая структура MeshInstance, для сохранения в файл и времени работы без compilation time
    /// </summary>
    [System.Serializable]
    class MeshInstanceSerializable {
        public Matrix4x4 Matrix;
        public float CrossSign;
        public Vector3 ShadowId;
        public Vector2 UVTile;
        public Vector2 UVOffset;
        public Vector2 LightmapUVOffset;
        public Vector2 LightmapUVScale;

        /// <summary>
        /// Defaults: identity matrix, positive CrossSign, and zero for every vector field.
        /// </summary>
        public MeshInstanceSerializable() {
            Matrix = Matrix4x4.identity;
            CrossSign = 1f;
            ShadowId = Vector3.zero;
            UVTile = Vector2.zero;
            UVOffset = Vector2.zero;
            LightmapUVOffset = Vector2.zero;
            LightmapUVScale = Vector2.zero;
        }

        /// <summary>
        /// Copies every field of the runtime struct so it can go into the serialized value lists.
        /// </summary>
        public MeshInstanceSerializable(MeshCombineData.MeshInstance meshInstance) {
            Matrix = meshInstance.Matrix;
            CrossSign = meshInstance.CrossSign;
            ShadowId = meshInstance.ShadowId;
            UVTile = meshInstance.UVTile;
            UVOffset = meshInstance.UVOffset;
            LightmapUVOffset = meshInstance.LightmapUVOffset;
            LightmapUVScale = meshInstance.LightmapUVScale;
        }

        /// <summary>
        /// The inverse of the copying constructor; Init uses it to turn stored instances back into
        /// MeshInstance values.
        /// </summary>
        public MeshCombineData.MeshInstance ConvertToMeshInstance() {
            MeshCombineData.MeshInstance mesh;
            mesh.Matrix = this.Matrix;
            mesh.CrossSign = this.CrossSign;
            mesh.ShadowId = this.ShadowId;
            mesh.UVTile = this.UVTile;
            mesh.UVOffset = this.UVOffset;
            mesh.LightmapUVOffset = this.LightmapUVOffset;
            mesh.LightmapUVScale = this.LightmapUVScale;
            return mesh;
        }
    }

    /// <summary>
    /// Структура для сериализации MeshInstance
    /// </summary>
    [System.Serializable]
    class MeshInstancesSerializableList {
        public List<MeshInstanceSerializable> MeshInstancesList;

        public MeshInstancesSerializableList() {
            MeshInstancesList = new List<MeshInstanceSerializable>();
        }

        public MeshInstancesSerializableList(List<MeshInstanceSerializable> meshInstancesList) {
            MeshInstancesList = meshInstancesList;
        }
    }

    /// <summary>
    /// Структура для меша и его индекса сабмеша
    /// </summary>
    [System.Serializable]
    class MeshPart {
        /// <summary>
        /// Which mesh/material key the part comes from and which submesh of that mesh it is; Part
        /// also indexes the material array.
        /// </summary>
        public MeshWithMaterials MeshWithMaterials;
        public int Part;

        public MeshPart(MeshWithMaterials meshWithMaterials, int part) {
            MeshWithMaterials = meshWithMaterials;
            this.Part = part;
        }
    }

    /// <summary>
    /// Структура для сериализации
    /// </summary>
    [System.Serializable]
    class MeshPartsSerialalizableList {
        public List<MeshPart> MeshPartsList;

        public MeshPartsSerialalizableList() {
            MeshPartsList = new List<MeshPart>();
        }

        public MeshPartsSerialalizableList(List<MeshPart> meshPartList) {
            MeshPartsList = meshPartList;
        }
    }
	#endregion
    #region Поля

	// Нельзя сериализовать Dictionary в Unity
	private Dictionary<MeshWithMaterials, List<MeshInstance>> _meshByMeshInstances = new Dictionary<MeshWithMaterials, List<MeshInstance>>();
	/// <summary>
	/// Per material, the submeshes to merge into that material's combined object; Combine produces
	/// one output object per key.
	/// </summary>
	private Dictionary<Material, List<MeshPart>> _materialByMeshParts = new Dictionary<Material, List<MeshPart>>();

	/// <summary>
	/// Source objects that fed BuildData; DestroyBakedObjects strips or destroys them.
	/// </summary>
	private List<GameObject> _backedGameObjects = new List<GameObject>();
	/// <summary>
	/// True when the maps must be built from the scene at combine time and cleared afterwards; Init
	/// sets it false once serialized data is present.
	/// </summary>
	private bool _needBuildDataRuntime = true;

	// реализация пар
	[UnityEngine.SerializeField]
	List<MeshWithMaterials> _meshByMeshInstancesKeys = new List<MeshWithMaterials>();

	/// <summary>
	/// Parallel to _meshByMeshInstancesKeys: entry i holds the instances for key i. The material
	/// lists below pair up the same way.
	/// </summary>
	[UnityEngine.SerializeField]
	List<MeshInstancesSerializableList> _meshByMeshInstancesValues = new List<MeshInstancesSerializableList>();

	[UnityEngine.SerializeField]
	List<Material> _materialByMeshPartsKeys = new List<Material>();

	[UnityEngine.SerializeField]
	List<MeshPartsSerialalizableList> _materialByMeshPartsValues = new List<MeshPartsSerialalizableList>();

    #endregion
    #region Init

	/// <summary>
	/// Rebuilds the dictionaries from the parallel lists. A pair of lists is used only when both
	/// are non-null, equal in length and non-empty; otherwise that dictionary keeps whatever it
	/// already held.
	/// </summary>
	public void Init() {
        if (_meshByMeshInstancesKeys != null && _meshByMeshInstancesValues != null &&
            _meshByMeshInstancesKeys.Count == _meshByMeshInstancesValues.Count && _meshByMeshInstancesKeys.Count > 0) {
            _meshByMeshInstances.Clear();
            for (int i = 0; i < _meshByMeshInstancesKeys.Count; i++) {
                MeshWithMaterials meshWithMaterials = _meshByMeshInstancesKeys[i];
                // When a key repeats, the first occurrence wins and later values are ignored.
                if (!_meshByMeshInstances.ContainsKey(meshWithMaterials)) {

                    var meshInstanceSerializableList = _meshByMeshInstancesValues[i].MeshInstancesList;

                    var meshInstance = new List<MeshInstance>(meshInstanceSerializableList.Select(elem => elem.ConvertToMeshInstance()));

                    _meshByMeshInstances.Add(meshWithMaterials, meshInstance);
                }
            }
        }

        if (_materialByMeshPartsKeys != null && _materialByMeshPartsValues != null &&
            _materialByMeshPartsKeys.Count == _materialByMeshPartsValues.Count && _materialByMeshPartsKeys.Count > 0) {
            _materialByMeshParts.Clear();

            for (int i = 0; i < _materialByMeshPartsKeys.Count; i++) {
                Material material = _materialByMeshPartsKeys[i];
                if (!_materialByMeshParts.ContainsKey(material)) {
                    // The stored list is used as is, not copied.
                    var meshPartList = _materialByMeshPartsValues[i].MeshPartsList;
                    _materialByMeshParts.Add(material, meshPartList);
                }
            }
        }

        // With both maps empty after loading, Combine falls back to scanning the parent's
        // children.
        _needBuildDataRuntime = _materialByMeshParts.Count == 0 && _meshByMeshInstances.Count == 0; 
	}
    
    #region BuildData

	/// <summary>
	/// Сбор данных для объединения объектов
	/// </summary>
	private void BuildData(Transform parent, MeshFilter[] meshFilters) {
		// Clears previous results, so each call describes only the current set of filters.
		_meshByMeshInstances.Clear();
		_materialByMeshParts.Clear();

		_backedGameObjects.Clear();

		if (parent != null && meshFilters != null && meshFilters.Length > 0) {

			Dictionary<Mesh, List<MeshWithMaterials>> meshPartsByMesh = new Dictionary<Mesh, List<MeshWithMaterials>>();

			for (int i = 0; i < meshFilters.Length; i++) {
				// Skips outputs of an earlier combine so they are not merged a second time.
				if (COMBINED_MESH_OBJECT_NAME == meshFilters[i].gameObject.name) {
					continue;
				}
                MeshFilter meshFilter = meshFilters[i];
				Renderer renderer = meshFilter.renderer;
				Mesh mesh = meshFilter.sharedMesh;

				// Accepted objects need a renderer, an active hierarchy and a mesh whose data can
				// be read from script; all other objects are left untouched and are not destroyed
				// later.
				if (renderer != null && renderer.gameObject.activeInHierarchy && mesh != null && mesh.isReadable) {

					this._backedGameObjects.Add(meshFilter.gameObject);


					// Keys are compared by value, so objects sharing both mesh and materials
					// collect their instances in one list.
					MeshWithMaterials meshWithMaterials = new MeshWithMaterials(mesh, renderer.sharedMaterials);
					List<MeshWithMaterials> meshWithMaterialList = null;
					if (!meshPartsByMesh.TryGetValue(mesh, out meshWithMaterialList)) {
						meshWithMaterialList = new List<MeshWithMaterials>();
						meshWithMaterialList.Add(meshWithMaterials);
						meshPartsByMesh.Add(mesh, meshWithMaterialList);
					} else {
						// Per mesh, keeps only distinct material sets, so each submesh/material
						// pairing is added to the material map once no matter how many objects use
						// it.
						int index = meshWithMaterialList.FindIndex(m => meshWithMaterials.Equals(m));
						if (index < 0) {
							meshWithMaterialList.Add(meshWithMaterials);
						}
					}

					MeshInstance mesh_instance = new MeshInstance();
					// Maps the object's vertices into the parent's space; the combined object sits
					// at the parent with an identity local transform, so these vertices land at
					// their original world positions.
					mesh_instance.Matrix = parent.worldToLocalMatrix * meshFilter.transform.localToWorldMatrix;
					mesh_instance.CrossSign = Matrix3x3_Det(meshFilter.transform.localToWorldMatrix);
					mesh_instance.ShadowId = MeshInstanceShadowID(meshFilter.gameObject);
					// lightmapTilingOffset holds the scale in x,y and the offset in z,w.
					mesh_instance.LightmapUVOffset =
						new Vector2(renderer.lightmapTilingOffset.z, renderer.lightmapTilingOffset.w);
					mesh_instance.LightmapUVScale =
						new Vector2(renderer.lightmapTilingOffset.x, renderer.lightmapTilingOffset.y);
					MeshInstanceUVTilingAndOffset(
						meshFilter.gameObject, out mesh_instance.UVTile, out mesh_instance.UVOffset);

					List<MeshInstance> meshInstancesList = null;
					if (!_meshByMeshInstances.TryGetValue(meshWithMaterials, out meshInstancesList)) {
						meshInstancesList = new List<MeshInstance>();
						_meshByMeshInstances.Add(meshWithMaterials, meshInstancesList);
					}

					meshInstancesList.Add(mesh_instance);
				}
			}

			foreach (var meshWithmaterialList in meshPartsByMesh.Values) {
				foreach (var meshWithMaterial in meshWithmaterialList) {
					Material[] materials = meshWithMaterial.materialsList.Materials;
					// Materials past the submesh count are ignored. For a mesh with 2 submeshes
					// and 3 materials, only materials[0] and materials[1] are used.
					int lenMaterials = materials.Length;
					if (meshWithMaterial.mesh != null) {
						if (meshWithMaterial.mesh.subMeshCount < lenMaterials) {
							lenMaterials = meshWithMaterial.mesh.subMeshCount;
						}

						for (int i = 0; i < lenMaterials; i++) {
							Material material = materials[i];
							// A submesh with no material gets no part and is left out of every
							// combined mesh.
							if (null != material) {
								List<MeshPart> meshPartList = null;
								if (!_materialByMeshParts.TryGetValue(material, out meshPartList)) {
									meshPartList = new List<MeshPart>();
									_materialByMeshParts.Add(material, meshPartList);
								}
								meshPartList.Add(new MeshPart(meshWithMaterial, i));
							}
						}
					}
				}
			}

			meshPartsByMesh.Clear();
		}
	}

    #endregion

    #region Combine

	/// <summary>
	/// Объединяет объекты
	/// </summary>
	/// <param name="parent">Родитель объектов</param>
	/// <param name="bakeVertexLights">Запечь свет</param>
	/// <param name="combineMeshLayer">Слоя для объединенных мешей</param>
	/// <returns></returns>
	public IEnumerator Combine2Coroutine(Transform parent, bool bakeVertexLights, int combineMeshLayer) {

        // Only when Init found no stored data does this scan the parent's MeshFilters.
        if (_needBuildDataRuntime) {
            MeshFilter[] meshFilters = parent.GetComponentsInChildren<MeshFilter>();
            BuildData(parent, meshFilters);
        }

        LightCubemapBaker[] bakers =
            UnityEngine.Object.FindObjectsOfType(
                typeof(LightCubemapBaker)) as LightCubemapBaker[];


        List<MeshCombineUtility2.MeshInstances> combines = new List<MeshCombineUtility2.MeshInstances>();
        
		// Each material yields one combined mesh built from all its parts and their instances; a
		// part whose key has no instance list is skipped.
		foreach (var mesh_parts in _materialByMeshParts) {
			combines.Clear();
			foreach (var mesh_part in mesh_parts.Value) {
				List<MeshInstance> meshInstancesList = null;
				if (_meshByMeshInstances.TryGetValue(mesh_part.MeshWithMaterials, out meshInstancesList)) {
					MeshCombineUtility2.MeshInstances combine;

					combine = new MeshCombineUtility2.MeshInstances();

					combine.mesh = mesh_part.MeshWithMaterials.mesh;
					combine.part = mesh_part.Part;
					combine.instances = meshInstancesList.ToArray();
					combines.Add(combine);
				}
			}


			Mesh combinedMesh = MeshCombineUtility2.CombineMeshInstances(
				combines, bakers, bakeVertexLights);

			CreateMeshGameObject(parent, combinedMesh, mesh_parts.Key, combineMeshLayer);
		}

		// Data built at runtime is dropped after use, while data loaded through Init stays for the
		// next call.
		if (_needBuildDataRuntime) {
			_meshByMeshInstances.Clear();
			_materialByMeshParts.Clear();
		}

		// All the work runs during the first step of the enumerator; it finishes without yielding
		// a frame.
		yield break;
	}

    /// <summary>
    /// Проверка времени, выполнения метода Combine2
    /// </summary>
    /// <param name="parent">Parent объектов</param>
    /// <param name="bakeVertexLights">Нужно ли бэчить свет на вершины</param>
    /// <returns></returns>
    public float Combine2(Transform parent, bool bakeVertexLights, int combineMeshLayer) {
        if (_needBuildDataRuntime) {
            MeshFilter[] meshFilters = parent.GetComponentsInChildren<MeshFilter>();
            BuildData(parent, meshFilters);
        }

        LightCubemapBaker[] bakers =
            UnityEngine.Object.FindObjectsOfType(
                typeof(LightCubemapBaker)) as LightCubemapBaker[];

        // Timing starts after data building and the baker search, so the returned seconds cover
        // only the merge and object creation.
        float time = Time.realtimeSinceStartup;
        List<MeshCombineUtility2.MeshInstances> combines = new List<MeshCombineUtility2.MeshInstances>();
        foreach (var mesh_parts in _materialByMeshParts) {
            combines.Clear();

            foreach (var mesh_part in mesh_parts.Value) {
                List<MeshInstance> meshInstancesList = null;
                if (_meshByMeshInstances.TryGetValue(mesh_part.MeshWithMaterials, out meshInstancesList)) {
                    MeshCombineUtility2.MeshInstances combine = new MeshCombineUtility2.MeshInstances();
                    combine.mesh = mesh_part.MeshWithMaterials.mesh;
                    combine.part = mesh_part.Part;
                    combine.instances = meshInstancesList.ToArray();
                    combines.Add(combine);
                }
            }

            Mesh combinedMesh = MeshCombineUtility2.CombineMeshInstances(combines, bakers, bakeVertexLights);
            CreateMeshGameObject(parent, combinedMesh, mesh_parts.Key, combineMeshLayer);
        }

        if (_needBuildDataRuntime) {
            _meshByMeshInstances.Clear();
            _materialByMeshParts.Clear();
        }

		return Time.realtimeSinceStartup - time;
    }

    #endregion
    #endregion

	/// <summary>
	/// Уничтожаем объекты (вызывается в конце).
	/// </summary>
	public void DestroyBakedObjects() {
		// Objects tagged as water reflection or refraction ghosts are kept whole. Objects with a
		// collider keep their GameObject for collision and lose only their renderer and filter;
		// every other object is destroyed.
		for (int i = 0; i < this._backedGameObjects.Count; i++) {
			GameObject combineObject = this._backedGameObjects[i];
			if (combineObject != null &&
				!combineObject.CompareTag("WaterReflectionGhost") &&
				!combineObject.CompareTag("WaterRefractionGhost") &&
				!combineObject.CompareTag("WaterReflectionRefractionGhost")) {

				if (combineObject.collider == null) {
					LevelBuilderUtility.DestroySafe(combineObject);
				} else {
					LevelBuilderUtility.DestroySafe(combineObject.GetComponent<MeshRenderer>());
					LevelBuilderUtility.DestroySafe(combineObject.GetComponent<MeshFilter>());
				}
			}
		}
		// After this, the maps and serialized lists are null, so it belongs after all combining.
		this._backedGameObjects.Clear();

		// Тут могла упасть тонна памяти - освобождаем
		_meshByMeshInstances = null;
		_meshByMeshInstancesKeys = null;
		_meshByMeshInstancesValues = null;
		_materialByMeshParts = null;
		_materialByMeshPartsKeys = null;
		_materialByMeshPartsValues = null;
	}

	/// <summary>
	/// Создает GameObject
	/// </summary>
	/// <param name="parent">Parent</param>
	private static void CreateMeshGameObject(Transform parent, Mesh mesh, Material material, int combineMeshLayer) {

		// Identity local transform under the parent matches the parent-space matrices stored in
		// each MeshInstance.
		GameObject combine = new GameObject(COMBINED_MESH_OBJECT_NAME); // combined mesh object.
		combine.transform.parent = parent;
		combine.transform.localScale = Vector3.one;
		combine.transform.localRotation = Quaternion.identity;
		combine.transform.localPosition = Vector3.zero;
		// Ghost water layers are kept; any other requested layer maps to StaticGeometry.
		if (combineMeshLayer == LayerMask.NameToLayer("WaterReflectionGhost")) {
			Util.SetLayer(combine, LayerMask.NameToLayer("WaterReflectionGhost"));
		} else if (combineMeshLayer == LayerMask.NameToLayer("WaterRefractionGhost")) {
			Util.SetLayer(combine, LayerMask.NameToLayer("WaterRefractionGhost"));
		} else {
			Util.SetLayer(combine, LayerMask.NameToLayer("StaticGeometry"));
		}

		MeshFilter combineMeshFilter = (MeshFilter)combine.AddComponent(typeof(MeshFilter));
		combineMeshFilter.mesh = mesh;

		MeshRenderer meshRenderer = (MeshRenderer)combine.AddComponent(typeof(MeshRenderer));
		// Reading meshRenderer.material after this gives the renderer its own material instance,
		// so the keyword toggle below does not touch the shared source material.
		meshRenderer.material = material;
		// Lightmap slot 0 with unit scale and zero offset.
		meshRenderer.lightmapIndex = 0;
		meshRenderer.lightmapTilingOffset = new Vector4(1, 1, 0, 0);

		if (!NormandyQualityRenderSettings.UseNormalMaps) {
			Util.ToggleKeyword(meshRenderer.material, "NORMAL_MAP_OFF", "NORMAL_MAP_ON");
		}
	}

	private static Vector3 MeshInstanceShadowID(GameObject go) {
		// The nearest Construction on the object or its ancestors supplies the shadow id; without
		// one, the id is (1,1,1).
		Construction construction = go.GetComponentInParent<Construction>();
		if (construction != null) {
			return construction.ShadowIDColor;
		}
		return Vector3.one;
	}

	private static void MeshInstanceUVTilingAndOffset(GameObject go, out Vector2 tiling, out Vector2 offset) {
		UVTilingOffset uvtiling_offset = go.GetComponentInParent<UVTilingOffset>();
		// Unity's bool conversion also treats a destroyed component as absent; the fallback is
		// tiling (1,1) and offset (0,0).
		if (uvtiling_offset) {
			tiling = uvtiling_offset.UVTiling;
			offset = uvtiling_offset.UVOffset;
		}
		else {
			tiling = Vector2.one;
			offset = Vector2.zero;
		}
	}

	/// <summary>
	/// Determinant of the upper-left 3x3 block, computed as the triple product (row0 × row1) ·
	/// row2. Identity gives 1; scaling x by -1 gives -1.
	/// </summary>
	private static float Matrix3x3_Det(Matrix4x4 mtx) {
		Vector3 left = new Vector3(mtx.m00, mtx.m01, mtx.m02);
		Vector3 middle = new Vector3(mtx.m10, mtx.m11, mtx.m12);
		Vector3 right = new Vector3(mtx.m20, mtx.m21, mtx.m22);
		return Vector3.Dot(Vector3.Cross(left, middle), right);
	}
}
