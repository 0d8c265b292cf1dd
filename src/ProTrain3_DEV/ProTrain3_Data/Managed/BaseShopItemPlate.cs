/*
 * Abstract shop plate. Subclasses fill it from a BaseShopItem in Init, and its size comes from a
 * BoxCollider that Awake gets or adds.
 */
using System;
using UnityEngine;

public abstract class BaseShopItemPlate : NUIElement
{
	public Action<BaseShopItem> onClick = null;
	protected BoxCollider _collider;

	public abstract void Init(BaseShopItem item);

	protected BaseShopItemPlate()
	{
	}

	public virtual void SetNumber(int number)
	{
	}

	public virtual void PlayAppearAnimation(float delay)
	{
	}

	public virtual void StopAllAnimations()
	{
	}

	/// <summary>
	/// Reads _collider, so Awake must have run first.
	/// </summary>
	public virtual float GetWidth()
	{
		return _collider.size.x;
	}

	public virtual float GetHeight()
	{
		return _collider.size.y;
	}

	protected virtual void Awake()
	{
		_collider = Util.GetOrAddComponent<BoxCollider>(gameObject);
	}
}
