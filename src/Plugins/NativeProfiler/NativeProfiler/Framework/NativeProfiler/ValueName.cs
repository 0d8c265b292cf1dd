namespace Zenmetor.NativeProfiler
{
	/// <summary>
	/// Names of the fields inside ProfilerData that the native profiler writes to. The enumeration's values
	/// need to match the enumeration used in libglunativeprofiler.so.
	/// </summary>
	public enum ValueName {
	  //time spent in various areas
	  NP_CPU_PLAYER = 0,
	  /// <summary>
	  /// Values are implicit and run from zero. Inserting or reordering a member shifts every later
	  /// index and breaks the match with the native enum.
	  /// </summary>
	  NP_CPU_OGLES_DRV,
	  NP_GPU,
	  NP_CPU_WAISTS_GPU,
	  NP_MSAA_RESOLVED,
	  NP_CPU_PRESENT,
	  NP_FRAMETIME,
	  
	  //frame-based timings
	  NP_DRAW_CALL,
	  NP_TRIS,
	  NP_VERTS,

	  NP_DRAW_CALL_BATCHED,
	  NP_TRIS_BATCHED,
	  NP_VERTS_BATCHED,

	  NP_PHYSX,
	  NP_ANIMATION,
	  NP_CULLING,
	  NP_SKINNING,
	  NP_BATCHING,
	  NP_RENDER,

	  NP_FIXED_UPDATE_COUNT,
	  NP_UPDATE,
	  NP_FIXEDUPDATE,
	  NP_COROUTINES,

	  //memory
	  NP_ALLOCATED_HEAP,
	  NP_USER_HEAP,

	  NP_MAX_NAMBER_OF_COLLECTIONS,
	  NP_COLLECTION_TOTAL_DURATION
	};
}
