using UnityEngine;

/// <summary>
/// Represents RenderTexture of specific size, created by optimization algorithm.
/// </summary>
class UberRenderTexture
{
	private static readonly string TEXTURE_NAME = "_UberRenderTexture";

	public RenderTexture renderTexture; // actual RT instance

	/// <summary>
	/// Normalized cell rects from RectPacker, indexed by cell.
	/// </summary>
	private Rect[] _rectArray;
	private UberCellRenderTextureImpl[] _allocatedCells;
	
	public UberRenderTexture(int sizeX, int sizeY, Rect[] rectArray)
	{
		_rectArray = rectArray;
		Init(sizeX, sizeY);
	}

	public Rect GetCellRect(int cellIndex)
	{
		return _rectArray[cellIndex];
	}
	
	// request RT usage
	public UberCellRenderTextureImpl GetUberCell(int index)
	{
		// Init fills every slot, so null appears only after ReleaseCells; the cell is then
		// recreated on request.
		var ret = _allocatedCells[index];
		if (ret == null)
		{
			ret = new UberCellRenderTextureImpl(this, index);
			_allocatedCells[index] = ret;
		}
		return ret;
	}
	// release all existing cell usages (reallocate active rt)
	public void ReleaseCells()
	{
		for (int i = 0; i < _allocatedCells.Length; i++)
		{
			// With all slots cleared, Empty() reports true.
			_allocatedCells[i] = null;
		}
	}
	// is not allocated yet?
	public bool Empty()
	{
		if (_allocatedCells == null)
		{
			return true;
		}
		foreach (var cell in _allocatedCells)
		{
			if (cell != null)
				return false;
		}
		return true;
	}
	// release rt
	public void Release()
	{
		DestroyResources();
	}

	// allocate rt with known size
	private void Init(int sizeX, int sizeY)
	{
		// create all cells unused
		_allocatedCells = new UberCellRenderTextureImpl[_rectArray.Length];
		for (int i = 0; i < _rectArray.Length; i++)
		{
			_allocatedCells[i] = new UberCellRenderTextureImpl(this, i);
		}
		// create render texture
		if (!renderTexture)
		{
			RenderTextureManager.CreateRenderTexture(out renderTexture, TEXTURE_NAME, 
				sizeX, sizeY, RenderTextureFormat.ARGB32, 0, FilterMode.Bilinear);
		}
	}

	private void DestroyResources()
	{
		//destroy render textures
		if (null != renderTexture)
		{
			// Unbinds it first so the active target does not point to a destroyed texture.
			if (RenderTexture.active == renderTexture)
				RenderTexture.active = null;
			GameObject.DestroyImmediate(renderTexture);
			renderTexture = null;
		}
	}
}
