/*
 * Combines instanced submeshes into one Unity Mesh through the native DD2Native_MeshCombine2 call.
 * Each MeshInstances entry names a mesh, a submesh part and the placements to copy it to.
 * NativeCombineData pins every entry's source arrays, describes them as MeshData records with byte
 * strides and raw pointers, and totals the output sizes. CombineMesh then pins newly allocated
 * output arrays, optionally registers light bakers, lets the native code fill the outputs, builds
 * the Mesh and frees every pin.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class MeshCombineUtility2
{
    /// <summary>
    /// Descriptor handed to native code: each channel is a raw pointer plus the byte size of one
    /// element, and IntPtr.Zero marks an absent channel. The field order is the layout the native
    /// side reads, so it must not be rearranged.
    /// </summary>
    public struct MeshData
    {
        public int     IndicesCount;
        public int[]   Indices;

        public int     VerticesCount;
        public int     VerticesStride;
        public IntPtr  Vertices;

        public int     NormalsStride;
        public IntPtr  Normals;

        public int     TangentsStride;
        public IntPtr  Tangents;

        public int     ColorsStride;
        public IntPtr  Colors;

        public int     UVStride;
        public IntPtr  UVs;

        public int     UV1Stride;
        public IntPtr  UV1s;

        public int     MeshInstanceCount;
        public int     MeshInstanceStride;
        public IntPtr  MeshInstanceArray;

        public MeshData(int indicesCount, int[] indices,
                        int verticesCount, int verticesStride, IntPtr vertices,
                        int normalsStride, IntPtr normals,
                        int tangentsStride, IntPtr tangents,
                        int colorsStride, IntPtr colors,
                        int uvStride, IntPtr uvs,
                        int uv1Stride, IntPtr uv1s,
                        int meshInstanceCount, int meshInstanceStride, IntPtr meshInstanceArray)
        {
            this.IndicesCount = indicesCount;
            this.Indices = indices;

            this.VerticesCount = verticesCount;
            this.VerticesStride = verticesStride;
            this.Vertices = vertices;
            this.NormalsStride = normalsStride;
            this.Normals = normals;
            this.TangentsStride = tangentsStride;
            this.Tangents = tangents;
            this.ColorsStride = colorsStride;
            this.Colors = colors;
            this.UVStride = uvStride;
            this.UVs = uvs;
            this.UV1Stride = uv1Stride;
            this.UV1s = uv1s;

            this.MeshInstanceCount = meshInstanceCount;
            this.MeshInstanceStride = meshInstanceStride;
            this.MeshInstanceArray = meshInstanceArray;
        }
    }

    /// <summary>
    /// One submesh of a mesh plus the placements to copy it to.
    /// </summary>
    public struct MeshInstances
    {
        public Mesh mesh;
        public int part;
        public MeshCombineData.MeshInstance[] instances;

        /// <summary>
        /// Whole-mesh vertex count, not just the part's vertices, since the mesh's full vertex
        /// arrays are passed for each part.
        /// </summary>
        public int PartVertexCount()
        {
            return mesh.vertexCount;
        }

        /// <summary>
        /// Number of indices in the part's triangle list, three per triangle.
        /// </summary>
        public int PartIndexCount()
        {
            return mesh.GetTriangles(part).Length;
        }

        /// <summary>
        /// A null instances array counts as zero instances.
        /// </summary>
        public int PartInstanceCount()
        {
            return (instances != null) ? instances.Length : 0;
        }
    }

    // Used to speed up CombineMeshInstances()
    struct NativeCombineData
    {
        /// <summary>
        /// Byte sizes of one element: 12 for a three-float Vector3, 16 for a four-float Vector4 or
        /// Color, and 8 for a two-float Vector2.
        /// </summary>
        const int    DEFAULT_VERTEX_STRIDE = 12;
        const int    DEFAULT_NORMAL_STRIDE = 12;
        const int    DEFAULT_TANGENT_STRIDE = 16;
        const int    DEFAULT_COLOR_STRIDE = 16;
        const int    DEFAULT_UV_STRIDE = 8;
        /// <summary>
        /// Byte size passed for each element of a pinned instances array.
        /// </summary>
        const int    DEFAULT_MESH_INSTANCE_STRIDE = 112;

        int          _meshesCount;
        MeshData[]   _meshesData;

        /// <summary>
        /// Each list holds one pinned handle per source mesh, index-aligned with _meshesData so
        /// CombineMesh can free them all in one loop by index.
        /// </summary>
        List<GCHandle>    _verticesHandleList;
        List<GCHandle>    _normalsHandleList;
        List<GCHandle>    _tangentsHandleList;
        List<GCHandle>    _uvHandleList;
        List<GCHandle>    _uv1HandleList;
        List<GCHandle>    _meshInstancesHandleList;

        /// <summary>
        /// Totals across all entries, used to size the combined output arrays.
        /// </summary>
        int    _outIndicesCount;
        int    _outVerticesCount;

        public NativeCombineData(List<MeshInstances> meshInstancesList)
        {
            _meshesCount = meshInstancesList.Count;
            _meshesData = new MeshData[_meshesCount];
            _outIndicesCount = 0;
            _outVerticesCount = 0;

            _verticesHandleList = new List<GCHandle>();
            _normalsHandleList = new List<GCHandle>();
            _tangentsHandleList = new List<GCHandle>();
            _uvHandleList = new List<GCHandle>();
            _uv1HandleList = new List<GCHandle>();
            _meshInstancesHandleList = new List<GCHandle>();
            
            for(int i = 0; i < meshInstancesList.Count; i++)
            {
                MeshInstances curMeshInstance = meshInstancesList[i];

                int currentPartIndicesCount = curMeshInstance.PartIndexCount();
                int currentPartVerticesCount = curMeshInstance.PartVertexCount();
                int instanceCount = curMeshInstance.PartInstanceCount();
                
                // Each instance adds a full copy of the part: a mesh with 100 vertices whose part
                // has 60 indices, placed 3 times, adds 180 indices and 300 vertices.
                _outIndicesCount += currentPartIndicesCount * instanceCount;
                _outVerticesCount += currentPartVerticesCount * instanceCount;

                Mesh currentMesh = curMeshInstance.mesh;

                IntPtr vertices = IntPtr.Zero;
                int verticesCount = currentPartVerticesCount;
                int verticesStride = DEFAULT_VERTEX_STRIDE;

                IntPtr normals = IntPtr.Zero;
                int normalsStride = DEFAULT_NORMAL_STRIDE;

                IntPtr tangents = IntPtr.Zero;
                int tangentsStride = DEFAULT_TANGENT_STRIDE;

                // Colors stays IntPtr.Zero for every source, so source vertex colors are never
                // passed in.
                IntPtr colors = IntPtr.Zero;
                int colorsStride = DEFAULT_COLOR_STRIDE;

                IntPtr uvs = IntPtr.Zero;
                int uvStride = DEFAULT_UV_STRIDE;

                IntPtr uv1s = IntPtr.Zero;
                int uv1Stride = DEFAULT_UV_STRIDE;

                IntPtr meshInstanceArray = IntPtr.Zero;
                int meshInstanceCount = curMeshInstance.instances.Length;
                int meshInstanceStride = DEFAULT_MESH_INSTANCE_STRIDE;

                {
                    // Pinning fixes the array in memory so its address stays valid for the native
                    // call; the pin holds until CombineMesh frees the handle.
                    GCHandle verticesHandle = GCHandle.Alloc(currentMesh.vertices, GCHandleType.Pinned);
                    vertices = verticesHandle.AddrOfPinnedObject();
                    _verticesHandleList.Add(verticesHandle);

                    GCHandle normalsHandle = GCHandle.Alloc(currentMesh.normals, GCHandleType.Pinned);
                    normals = normalsHandle.AddrOfPinnedObject();
                    _normalsHandleList.Add(normalsHandle);
                    
                    GCHandle tangentsHandle = GCHandle.Alloc(currentMesh.tangents, GCHandleType.Pinned);
                    // An empty tangent array is pinned but passed as IntPtr.Zero, and its handle
                    // is still added so every list keeps one entry per mesh; lightmap UVs below
                    // follow the same rule.
                    tangents = (currentMesh.tangents.Length > 0) ? tangentsHandle.AddrOfPinnedObject() : IntPtr.Zero;
                    _tangentsHandleList.Add(tangentsHandle);
                    
                    GCHandle uvsHandle = GCHandle.Alloc(currentMesh.uv, GCHandleType.Pinned);
                    uvs = uvsHandle.AddrOfPinnedObject();
                    _uvHandleList.Add(uvsHandle);
                    
                    GCHandle uv1sHandle = GCHandle.Alloc(currentMesh.uv1, GCHandleType.Pinned);
                    uv1s = (currentMesh.uv1.Length > 0) ? uv1sHandle.AddrOfPinnedObject() : IntPtr.Zero;
                    _uv1HandleList.Add(uv1sHandle);
                    
                    GCHandle meshInstanceArrayHandle = GCHandle.Alloc(curMeshInstance.instances, GCHandleType.Pinned);
                    meshInstanceArray = meshInstanceArrayHandle.AddrOfPinnedObject();
                    _meshInstancesHandleList.Add(meshInstanceArrayHandle);
                    
                    MeshCombineUtility2.MeshData nativeMeshData = new MeshCombineUtility2.MeshData(
                            curMeshInstance.PartIndexCount(),
                            curMeshInstance.mesh.GetTriangles(curMeshInstance.part),
                            verticesCount,
                            verticesStride,
                            vertices,
                            normalsStride,
                            normals,
                            tangentsStride,
                            tangents,
                            colorsStride,
                            colors,
                            uvStride,
                            uvs,
                            uv1Stride,
                            uv1s,
                            meshInstanceCount,
                            meshInstanceStride,
                            meshInstanceArray
                    );
                    
                    _meshesData[i] = nativeMeshData;
                }
            }
        }
            
        /// <summary>
        /// Returns null without any native call when there are no entries. With bakeVertexLights,
        /// the native baked lights are cleared and every baker is re-added first; a baker that is
        /// disabled or not yet baked adds nothing.
        /// </summary>
        public Mesh CombineMesh(string meshName, bool optimizeMesh, LightCubemapBaker[] bakers, bool bakeVertexLights)
        {
            if(_meshesCount > 0)
            {
                if(bakeVertexLights)
                {
                    DD2NativeAPI.DD2Native_RemoveBakedLights();

                    for(int i=0; i<bakers.Length; ++i)
                    {
                        bakers[i].AddNativeBaker();
                    }
                }

                Vector3[] vtxArray = new Vector3[_outVerticesCount];
                // Optional channels depend on global settings: normals only when
                // Shader.globalMaximumLOD is above 101, and tangents, colors and lightmap UVs only
                // when the matching NormandyQualityRenderSettings flag is on; a null array leaves
                // that channel absent.
                Vector3[] normalArray = (Shader.globalMaximumLOD > 101) ? new Vector3[_outVerticesCount] : null;
                Vector4[] tangentArray = NormandyQualityRenderSettings.UseNormalMaps ? new Vector4[_outVerticesCount] : null;
                Color[]   colorArray = NormandyQualityRenderSettings.UseVertexColorsBakeData ? new Color[_outVerticesCount] : null;
                Vector2[] uvArray = new Vector2[_outVerticesCount];
                Vector2[] uv1Array = NormandyQualityRenderSettings.UseLightmaps ? new Vector2[_outVerticesCount] : null;
                int[]     indices = new int[_outIndicesCount];

                GCHandle h_vtxArray = GCHandle.Alloc(vtxArray, GCHandleType.Pinned);
                GCHandle h_normalArray = GCHandle.Alloc(normalArray, GCHandleType.Pinned);
                GCHandle h_tangentArray = GCHandle.Alloc(tangentArray, GCHandleType.Pinned);
                GCHandle h_colorArray = GCHandle.Alloc(colorArray, GCHandleType.Pinned);
                GCHandle h_uvArray = GCHandle.Alloc(uvArray, GCHandleType.Pinned);
                GCHandle h_uv1Array = GCHandle.Alloc(uv1Array, GCHandleType.Pinned);

                IntPtr vertices = h_vtxArray.AddrOfPinnedObject();
                // Null channels are passed as IntPtr.Zero, the same absent-channel convention the
                // source descriptors use.
                IntPtr normals = normalArray != null ? h_normalArray.AddrOfPinnedObject() : IntPtr.Zero;
                IntPtr tangents = tangentArray != null ? h_tangentArray.AddrOfPinnedObject() : IntPtr.Zero;
                IntPtr colors = colorArray != null ? h_colorArray.AddrOfPinnedObject() : IntPtr.Zero;
                IntPtr uvs = h_uvArray.AddrOfPinnedObject();
                IntPtr uv1s = uv1Array != null ? h_uv1Array.AddrOfPinnedObject() : IntPtr.Zero;

                // Instance count 0 and a zero instance pointer, since this descriptor only
                // describes the buffers to fill.
                MeshCombineUtility2.MeshData convertedMeshData = new MeshCombineUtility2.MeshData(
                        indices.Length,
                        indices,
                        vtxArray.Length,
                        DEFAULT_VERTEX_STRIDE,
                        vertices,
                        DEFAULT_NORMAL_STRIDE,
                        normals,
                        DEFAULT_TANGENT_STRIDE,
                        tangents,
                        DEFAULT_COLOR_STRIDE,
                        colors,
                        DEFAULT_UV_STRIDE,
                        uvs,
                        DEFAULT_UV_STRIDE,
                        uv1s,
                        0,
                        DEFAULT_MESH_INSTANCE_STRIDE,
                        IntPtr.Zero
                );

                // The native side writes through the pinned pointers into the arrays allocated
                // above, so they must stay pinned until this call returns.
                DD2NativeAPI.DD2Native_MeshCombine2(bakeVertexLights ? 1 : 0, _meshesCount, _meshesData, convertedMeshData);

                Mesh newMesh = new Mesh();
                newMesh.name = meshName;
                newMesh.vertices = vtxArray;
                newMesh.normals = normalArray;
                newMesh.tangents = tangentArray;
                newMesh.colors = colorArray;
                newMesh.uv = uvArray;
                newMesh.uv1 = uv1Array; //lightuv
                newMesh.triangles = indices;
                // Passing true marks the mesh as no longer readable from script once uploaded.
                newMesh.UploadMeshData(true); // hide buffer from CPU

                if (optimizeMesh)
                    newMesh.Optimize();

                // Output pins are released after the arrays are assigned to the mesh; source pins
                // are freed by index, relying on every handle list staying aligned with
                // _meshesData.
                h_vtxArray.Free();
                h_normalArray.Free();
                h_tangentArray.Free();
                h_colorArray.Free();
                h_uvArray.Free();
                h_uv1Array.Free();
                for(int i = 0; i < _meshesData.Length; i++)
                {
                    _verticesHandleList[i].Free();
                    _normalsHandleList[i].Free();
                    _tangentsHandleList[i].Free();
                    _uvHandleList[i].Free();
                    _uv1HandleList[i].Free();
                    _meshInstancesHandleList[i].Free();
                }
                
                _verticesHandleList.Clear();
                _normalsHandleList.Clear();
                _tangentsHandleList.Clear();
                _uvHandleList.Clear();
                _uv1HandleList.Clear();
                _meshInstancesHandleList.Clear();
                
                // Leaves the struct unusable for a second combine, since its descriptors and
                // handles are gone.
                _meshesData = null;

                if (bakeVertexLights)
                {
                    // Pairs with the RemoveBakedLights call made before the bakers were
                    // registered.
                    DD2NativeAPI.DD2Native_RemoveBakedLights();
                }
                
                return newMesh;
            }
            return null;
        }
    }

    // Combine meshes into one mesh.
    public static Mesh CombineMeshInstances(List<MeshInstances> meshInstancesList, LightCubemapBaker[] bakers, bool bakeVertexLights)
    {
        // Builds the pinned descriptors and combines them at once under the name "Combined mesh"
        // without optimizing; an empty list returns null.
        NativeCombineData nativeCombineData = new NativeCombineData(meshInstancesList);
        return nativeCombineData.CombineMesh("Combined mesh", false, bakers, bakeVertexLights);
    }
}
