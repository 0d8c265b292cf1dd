/*
 * Declares the P/Invoke entry points of the DD2Native library: mesh combining over flat buffers or
 * MeshData descriptors, registering and clearing baked lights with their six cubemap distance
 * faces, and several marshaling test calls. Struct and array parameters are marshaled by layout,
 * so every managed struct passed here must keep the field order and sizes the native side reads.
 * TestStructArrayFunction shows the manual path: it copies structs into unmanaged memory, calls a
 * pointer-taking function and copies them back.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
 
 public class DD2NativeAPI
 {
        /// <summary>
        /// Library name shared by every DllImport below.
        /// </summary>
        const string __importName = "DD2Native";

        /// <summary>
        /// Sequential layout keeps the fields in declared order: eight floats then four bytes, 36
        /// bytes per vertex with no padding, which is the size TestStructArrayFunction steps by.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Vertex
        {
            public float x, y, z;
            public float nx, ny, nz;
            public float u, v;
            public byte  r, g, b, a;
        }

        // Mesh Combine
        [DllImport(__importName, EntryPoint = "DD2Native_MeshCombine2")]
        public static extern void DD2Native_MeshCombine2(
                int                   bakeVertexLights,
                int                   meshesCount,
                [In,
                 MarshalAs(UnmanagedType.LPArray,
                           SizeParamIndex = 1)]
                MeshCombineUtility2.MeshData[]  meshDataArray,
                [In, Out]
                MeshCombineUtility2.MeshData    combinedMeshData // meshInstanceCount and meshInstanceArray are ignored
        );

        /// <summary>
        /// Flat-buffer variant: index, vertex and instance data go in as plain int and float
        /// arrays, and the caller must allocate outIdxBuf and outVtxBuf large enough, since Out
        /// arrays are filled in place.
        /// </summary>
        [DllImport(__importName, EntryPoint = "DD2Native_MeshCombine")]
        public static extern void DD2Native_MeshCombine(
                int    bakeVertexLights,
                int    inMeshCount,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4), In] int[] inMeshIndexes,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4), In] int[] inIdxBuf,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In] float[] inVtxBuf,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In] float[] inInstBuf,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4), Out] int[] outIdxBuf,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), Out] float[] outVtxBuf
        );

        // LightCubeMapBake
        [DllImport(__importName, EntryPoint = "DD2Native_AddBakedLight")]
        public static extern void DD2Native_AddBakedLight(int id,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeConst = 3)]
                                                          float[] pos,
                                                          float range,
                                                          float intensity,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeConst = 4)]
                                                           float[] color,
                                                          int width,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In]
                                                           float[] faceDataPosX,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In]
                                                           float[] faceDataNegX,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In]
                                                           float[] faceDataPosY,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In]
                                                           float[] faceDataNegY,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In]
                                                           float[] faceDataPosZ,
                                                          [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4), In]
                                                           float[] faceDataNegZ);

        /// <summary>
        /// MeshCombineUtility2's CombineMesh calls this before registering bakers and again after
        /// combining whenever vertex lights are baked.
        /// </summary>
        [DllImport(__importName, EntryPoint = "DD2Native_RemoveBakedLights")]
        public static extern void DD2Native_RemoveBakedLights();

        /// <summary>
        /// In and Out on the ref struct copy the vertex to native memory and back, so changes made
        /// natively reach the caller.
        /// </summary>
        [DllImport(__importName, EntryPoint = "DD2Native_TestStructFunction")]
        public static extern void DD2Native_TestStructFunction([In, Out] ref Vertex vtx);

        [DllImport(__importName, EntryPoint = "DD2Native_TestArrayFunction")]
        public static extern void DD2Native_TestArrayFunction(
            int count,
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeConst = 0)]
            float[] fltArray);

        /// <summary>
        /// Receives a raw unmanaged pointer and its size in bytes, with no marshaling of the
        /// contents.
        /// </summary>
        [DllImport(__importName, EntryPoint = "DD2Native_TestBufferFunction")]
        public static extern void DD2Native_TestBufferFunction(int bufSize, IntPtr bufPtr);

        /// <summary>
        /// meshInstaces is a raw pointer to count records of stride bytes each; outBuf is filled
        /// natively and must be allocated by the caller.
        /// </summary>
        [DllImport(__importName, EntryPoint = "DD2Native_TestInstanceFunction")]
        public static extern void DD2Native_TestInstanceFunction(int count, int stride, IntPtr meshInstaces,
                                                                 [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4)]
                                                                 float[] outBuf);

        [DllImport(__importName, EntryPoint = "DD2Native_TestMeshDataFunction")]
        public static extern void DD2Native_TestMeshDataFunction(MeshCombineUtility2.MeshData meshData,
                                                                 int[] buffer,
                                                                 int count);

        /// <summary>
        /// Takes the vertex data as a marshaled managed float array, where TestVectorFunction2
        /// takes a raw pointer.
        /// </summary>
        [DllImport(__importName, EntryPoint = "DD2Native_TestVectorFunction")]
        public static extern void DD2Native_TestVectorFunction(float[] vertices, int count, int stride);

        [DllImport(__importName, EntryPoint = "DD2Native_TestVectorFunction2")]
        public static extern void DD2Native_TestVectorFunction2(IntPtr vertices, int count, int stride);

        /// <summary>
        /// Round-trips an array of Vertex through unmanaged memory: each element is written at
        /// offset i * structSize, the block is handed to TestBufferFunction, then each element is
        /// read back into the array. With 36-byte vertices and three elements, the block is 108
        /// bytes and element 2 sits at offset 72.
        /// </summary>
        public static void DD2Native_TestStructArrayFunction(ref Vertex[] vtxArray)
        {
            int count = vtxArray.Length;
            int structSize = Marshal.SizeOf(typeof(Vertex));
            IntPtr buffer = Marshal.AllocHGlobal(structSize * count);

            try
            {
                for(int i = 0; i < count; ++i)
                {
                    // The offset is added through long so the address arithmetic holds for both
                    // 32- and 64-bit pointers.
                    IntPtr dest = new IntPtr((long)buffer + (i * structSize));
                    // Passes false because the freshly allocated block holds no earlier structure
                    // to release.
                    Marshal.StructureToPtr(vtxArray[i], dest, false);
                }

                DD2Native_TestBufferFunction(structSize * count, buffer);

                for(int i = 0; i < count; ++i)
                {
                    IntPtr src = new IntPtr((long)buffer + (i * structSize));
                    vtxArray[i] = (Vertex)Marshal.PtrToStructure(src, typeof(Vertex));
                }
            }
            finally
            {
                // Freed in finally so the block is released even if marshaling or the native call
                // throws.
                Marshal.FreeHGlobal(buffer);
            }
        }
 }
