using UnityEngine;

/// <summary>
/// A weapon's clip: the bullets left (a tesla coil spends them in fractions), its size, reloading.
/// A new clip comes loaded; a loaded clip stays loaded when its size changes (an upgrade).
/// </summary>
public class WeaponClip
{
    // a clip with this part of its bullets or less wants a reload
    private const float NEED_RELOAD_PART = 0.3f;

    private int _clipSize;
    private float _bulletsInClip;

    public int ClipSize
    {
        get { return _clipSize; }
        set
        {
            bool wasFull = IsFull;
            _clipSize = Mathf.Max(0, value);
            _bulletsInClip = wasFull ? _clipSize : Mathf.Min(_bulletsInClip, _clipSize);
        }
    }

    public float BulletsInClip
    {
        get { return _bulletsInClip; }
    }

    public bool IsFull
    {
        get { return _bulletsInClip >= _clipSize; }
    }

    public bool IsEmpty
    {
        get { return _bulletsInClip <= 0f; }
    }

    public bool NeedReload
    {
        get { return !IsFull && _bulletsInClip <= _clipSize * NEED_RELOAD_PART; }
    }

    public void DecBullet()
    {
        DecBullet(1f);
    }

    public void DecBullet(float count)
    {
        _bulletsInClip = Mathf.Max(0f, _bulletsInClip - count);
    }

    public void IncBullet()
    {
        _bulletsInClip = Mathf.Min(_clipSize, Mathf.Floor(_bulletsInClip) + 1f);
    }

    public void Reload()
    {
        _bulletsInClip = _clipSize;
    }
}
