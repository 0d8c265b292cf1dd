/*
 * Drives a physics rocket from launch to explosion. Fire sets its velocity, physics layer and hit
 * mask from the launch parameters. Update then sweeps a small sphere along each frame's movement,
 * and OnCollisionEnter catches physical contacts; both lead to BlowUp. BlowUp may first pause an
 * AI and play a rocket camera, spawning the explosion from the camera's callback, and otherwise
 * spawns it at once. The rocket is killed in either case, and also when its lifetime runs out.
 */
using UnityEngine;

public class Rocket : Projectile
{
	public Explosion ExplosionObject;

	public float Speed;

	public float TimeLife = 1f;

	/// <summary>
	/// Fire overwrites this with TimeLife before the rocket moves.
	/// </summary>
	private float _timeLife = 3f;

	private ProjectileLaunchParameters _launchParameters;

	private int _layerMask;

	/// <summary>
	/// Holds the body position from the previous sweep, so each Update casts only over the distance
	/// moved since then.
	/// </summary>
	public Vector3 _lastPosition;

	private void Awake()
	{
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.contacts == null || collision.contacts.Length <= 0)
		{
			return;
		}
		ContactPoint contactPoint = collision.contacts[0];
		// Contacts where both colliders sit on enemy-side layers are ignored, so enemy rockets
		// pass through enemies and enemy tanks.
		if ((contactPoint.thisCollider.gameObject.layer == Const.EnemyLayer || contactPoint.thisCollider.gameObject.layer == Const.EnemyTankLayer) && (contactPoint.otherCollider.gameObject.layer == Const.EnemyLayer || contactPoint.otherCollider.gameObject.layer == Const.EnemyTankLayer))
		{
			return;
		}
		// Player and ally rockets likewise ignore contacts with player or ally colliders.
		if (contactPoint.thisCollider.gameObject.layer == Const.PlayerLayer || contactPoint.thisCollider.gameObject.layer == Const.AllyLayer)
		{
			if (contactPoint.otherCollider.gameObject.layer == Const.PlayerLayer || contactPoint.otherCollider.gameObject.layer == Const.AllyLayer)
			{
				return;
			}
		}
		BlowUp(contactPoint.point);
	}

	private void DoBlowUp(Vector3 point)
	{
		// The cast yields null if the factory returns something other than an Explosion, hence the
		// check below.
		Explosion explosion = MainSingleton.ProjectileFactory.GetInstanceByPrefab(ExplosionObject, point, Quaternion.identity) as Explosion;
		if ((bool)explosion)
		{
			explosion.Fire(_launchParameters);
		}
	}

	private void BlowUp(Vector3 point)
	{
		// A non-null AI means a rocket camera should run: that AI is paused and the explosion is
		// deferred to the camera's callback, so damage lands after the camera sequence.
		AIBehaviour aIBehaviour = Explosion.CanShowRocketCamera(point, _launchParameters);
		if (aIBehaviour != null)
		{
			aIBehaviour.SetPause(true);
			RocketCamera.Create(point, aIBehaviour, delegate
			{
				DoBlowUp(point);
			});
		}
		else
		{
			DoBlowUp(point);
		}
		// Kill runs immediately on both paths, even when the explosion itself is still deferred.
		Kill();
		GetComponent<Rigidbody>().isKinematic = false;
	}

	public void Fire(ProjectileLaunchParameters launchParameters)
	{
		_timeLife = TimeLife;
		_launchParameters = launchParameters;
		Vector3 normalized = (launchParameters.EndPosition - launchParameters.StartPosition).normalized;
		// Example: Speed 20 and a speed coefficient of 1.5 give 30 units per second along the
		// start-to-end direction.
		GetComponent<Rigidbody>().velocity = normalized * Speed * launchParameters.GetProjectileSpeedCoef();
		GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		// Ally owners get AllyLayer, Player owners get PlayerLayer, and every other owner gets
		// EnemyLayer.
		base.gameObject.layer = ((_launchParameters.Owner != WeaponOwner.Ally) ? ((_launchParameters.Owner != WeaponOwner.Player) ? Const.EnemyLayer : Const.PlayerLayer) : Const.AllyLayer);
		_layerMask = launchParameters.LayerMask;
		if (launchParameters.Owner == WeaponOwner.Player || launchParameters.Owner == WeaponOwner.Ally)
		{
			// XOR toggles the owner's own-side layer bits. When the incoming mask has them set,
			// the rocket's sweeps skip its own side.
			_layerMask ^= 1 << (Const.PlayerLayer & 0x1F);
			_layerMask ^= 1 << (Const.AllyLayer & 0x1F);
		}
		else
		{
			_layerMask ^= 1 << (Const.EnemyLayer & 0x1F);
		}
		if (launchParameters.Owner == WeaponOwner.EnemyTank || launchParameters.Owner == WeaponOwner.EnemyHuman)
		{
			// For enemy shooters, a ray is cast once at launch, and the closest hit is passed to
			// PlayMissingPlayerSound.
			Ray ray = new Ray(launchParameters.StartPosition, launchParameters.EndPosition - launchParameters.StartPosition);
			RaycastHit[] array = Physics.RaycastAll(ray, float.PositiveInfinity, _layerMask);
			RaycastHit hit;
			if (array != null && array.Length > 0 && Utils.ClosestRayCastHit(ray.origin, array, drawLine: false, out hit))
			{
				PlayMissingPlayerSound(rocket: true, ray, hit);
			}
		}
		_lastPosition = GetComponent<Rigidbody>().position;
	}

	private void Update()
	{
		// On frames with no movement, this early return skips both the sweep and the lifetime
		// countdown.
		if (Vector3.Distance(_lastPosition, GetComponent<Rigidbody>().position) == 0f)
		{
			return;
		}
		Vector3 vector = GetComponent<Rigidbody>().position - _lastPosition;
		_lastPosition = GetComponent<Rigidbody>().position;
		// The cast starts at the current position and runs along the last frame's movement
		// direction, for the length of that movement, with a radius of 0.1.
		RaycastHit[] array = Physics.SphereCastAll(GetComponent<Rigidbody>().position, 0.1f, vector.normalized, vector.magnitude, _layerMask);
		if (array != null && array.Length > 0)
		{
			for (int i = 0; i < array.Length; i++)
			{
				Transform transform = array[i].transform;
				// Each hit is climbed to its root transform, because AIBehaviour is looked up
				// there and not on the collider itself.
				while (transform.parent != null)
				{
					transform = transform.parent;
				}
				if (transform.GetComponent<AIBehaviour>() != null)
				{
					// The direct-hit statistic is counted at most once per sweep, because of the
					// break.
					GameStatistic.AddValue("killed_enemies_directhit", 1);
					break;
				}
			}
			// The rocket explodes at the first returned hit's point, whatever the hit statistic
			// found.
			BlowUp(array[0].point);
		}
		// With the default TimeLife of 1, the rocket is killed after about one second of moving
		// without a hit.
		_timeLife -= Time.deltaTime;
		if (_timeLife < 0f)
		{
			Kill();
		}
	}
}
