/*
 * Manages one piece of player armor. Init loads a separate physics model under this object,
 * collects that model's colliders and turns its physics off. BindTo hangs the armor on a bone and
 * copies the bone's layer, and the damage methods work on the health held in the ArmorData.
 * DoHelmetFlyOff turns physics back on and chains two coroutines that launch the piece and later
 * restore its colliders. Init must run first, since the other methods use the fields it fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmorBehaviour : MonoBehaviour
{
	private ArmorData _armorData;
	private List<Collider> _colliders;
	private Rigidbody _rigidBody;
	private GameObject _physicsModel;

	/// <summary>
	/// Last non-null parent given to BindTo; Rebind returns the armor to it.
	/// </summary>
	private Transform _bindParent;

	public bool IsBroken
	{
		// Armor with no data counts as broken. Seasonal armor whose item is still visible in the
		// shop is never broken, whatever its health; any other armor is broken only when its
		// health is approximately zero.
		get
		{
			bool result = true;
			if (_armorData != null)
			{
				if (_armorData.BrokenType == BrokenType.SEASANAL_BROKEN_TYPE && MainSingleton.ShopData.IsVisibleShopItemById(_armorData.Id))
				{
					result = false;
				}
				else
{
    				result = Mathf.Approximately(_armorData.Health, 0f);
				}
			}
			return result;
		}
	}

    public bool IsDefaultArmor
    {
        get
        {
            bool result = false;
            if (_armorData != null)
            {
                result = PlayerHelper.Config.DefaultArmorId == _armorData.Id;
            }
            return result;
        }
    }

	private void Awake()
	{
		MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
		meshRenderer.useLightProbes = false;
		meshRenderer.lightProbeAnchor = meshRenderer.transform;
	}

	public void Init(ArmorData armorData)
	{
		_armorData = armorData;

		_physicsModel =
            ResourcesManager.LoadAndInstantiateAsset<GameObject>(armorData.ArmorPhysicModel);
		_physicsModel.transform.parent = transform;
		_physicsModel.transform.localPosition = Vector3.zero;

        _colliders = new List<Collider>();
        var colls = _physicsModel.GetComponentsInChildren<Collider>();
        foreach (var coll in colls)
        {
            _colliders.Add(coll);
        }

        _rigidBody = _physicsModel.GetComponentInChildren<Rigidbody>();

		// This destroys the physics model's own Rigidbody and disables its colliders, so the armor
		// simply follows its bone; EnablePhysics(true) later adds a new Rigidbody with mass 1 to
		// this object instead of the model.
		EnablePhysics(false);
		
	}

	public void BindTo(Transform parent)
	{
		if (parent != null)
		{
			_bindParent = parent;
		}

		// A null parent still detaches the armor, but the remembered parent is kept for Rebind.
		transform.parent = parent;
		if (parent != null)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;

			foreach (var collider in _colliders.ToArray())
			{
				collider.gameObject.layer = parent.gameObject.layer;
			}

			_physicsModel.gameObject.layer = parent.gameObject.layer;
			gameObject.layer = parent.gameObject.layer;
		}
	}

	public void Rebind()
	{
		BindTo(_bindParent);
	}

	public bool Binded()
	{
		return transform.parent != null;
	}

	public float DoDamage(float damage)
	{
		// Example: health 30 and damage 10 give 20, which is written back and returned; the result
		// is the remaining health, not the absorbed amount. Broken armor returns 0 and keeps its
		// health.
		float armorHealth = _armorData.Health;
		float result = DoDamage(ref armorHealth, damage);
		_armorData.Health = armorHealth;
		return result;
	}

	public float GetAbserbedDamage(float damage)
	{
		float armorHealth = _armorData.Health;
		// Runs the same calculation on a copy of the health, so the armor itself is left
		// unchanged.
		return DoDamage(ref armorHealth, damage);
	}

	private float DoDamage(ref float armorHealth, float damage)
	{
		float result = 0;
		if (!IsBroken)
		{
			result = armorHealth - damage;
			armorHealth = result;
		}
		return result;
	}

	public void EnablePhysics(bool enable)
	{
        if (enable)
        {
            if (_rigidBody == null)
            {
                _rigidBody = gameObject.AddComponent<Rigidbody>();
                _rigidBody.mass = 1;
            }

            if (_rigidBody != null)
            {
                _rigidBody.isKinematic = !enable;
                _rigidBody.useGravity = enable;
                _rigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
            }
        }
        else
        {
            if (_rigidBody != null)
            {
                Destroy(_rigidBody);
                _rigidBody = null;
            }
        }

        if (_colliders != null)
        {
            foreach (var it in _colliders)
            {
                it.enabled = enable;
            }
        }
	}

	public bool Visible
	{
		set
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			foreach (Renderer r in renderers)
			{
				r.enabled = value;
			}
		}
	}
	
    public void DoHelmetFlyOff(Vector3 fireDirection)
	{
		EnablePhysics(true);
		// EnablePhysics has just enabled the colliders, and they are switched off again so the
		// helmet does not collide at launch; they come back 0.3 seconds after the second push.
		if (_colliders != null)
		{
			foreach (var it in _colliders)
			{
				it.enabled = false;
			}
		}

		_firstDirection = Vector3.up;

        // A zero direction throws along the armor's own up and forward axes; otherwise world up is
        // weighted twice against the fire direction, e.g. a fire direction of (1,0,0) gives
        // (1,2,0).
        if (fireDirection == Vector3.zero)
        {
            _secondDirection  = transform.TransformDirection(2 * Vector3.up + Vector3.forward);
        }
        else
        {
            _secondDirection = 2 * Vector3.up + fireDirection;
        }

        // The first push is straight up at 5; 0.02 seconds later the coroutine replaces it with
        // the second direction and a backward spin around the armor's local right axis.
        _rigidBody.velocity = _firstDirection * FIRST_VELOCITY;

		StartCoroutine(WaitAndAddSecondVelocity(0.02f));
	}
	
	private readonly float FIRST_VELOCITY = 5;
	private readonly float SECOND_VELOCITY = 1;
	private readonly float ANGULAR_VELOCITY = 500;
	
	private Vector3 _secondDirection = Vector3.zero;
	private Vector3 _firstDirection = Vector3.zero;
	
	private IEnumerator WaitAndAddSecondVelocity(float time)
	{
		yield return new WaitForSeconds(time);
		
		_rigidBody.velocity = _secondDirection * SECOND_VELOCITY;
		_rigidBody.angularVelocity = -ANGULAR_VELOCITY * transform.TransformDirection(Vector3.right);
		
		StartCoroutine(WaitAndEnableHelmetCollider(0.3f));
	}
	
	private IEnumerator WaitAndEnableHelmetCollider(float time)
	{
		yield return new WaitForSeconds(time);
		if (_colliders != null)
		{
			foreach (var collider in _colliders)
			{
				collider.enabled = true;
			}
		}
	}
}
