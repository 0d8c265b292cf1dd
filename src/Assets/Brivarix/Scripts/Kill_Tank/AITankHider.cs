/*
 * Drives an object with a trigger box that explodes when its DelayHide countdown runs out or when
 * an enemy-tank collider with a RootResponder enters the box. After exploding it stops its child
 * particle emission, sinks and destroys itself. Update runs its timers in sequence: DelayHide
 * until the explosion, then, once DoExplosion sets _enableDestroy, _timeOut before emission stops,
 * then _time for the sinking. With the defaults the explosion comes at about 5 s and emission
 * stops about 1 s later. The object then sinks for 0.5 s at 2 units/s, about 1 unit, before it and
 * any spawned Explosion instance are destroyed.
 */
using System;
using UnityEngine;
using System.Timers;

using Random = System.Random;

public class AITankHider: MonoBehaviour
{
   
	private void Start()
	{
        // The added box is a 5 by 3 by 3 trigger, so OnTriggerEnter fires for overlapping
        // colliders without physical contact.
        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        if (collider != null)
        {
            collider.size = new Vector3(5.0f,3.0f,3.0f);
            collider.isTrigger = true;
        }

        _enableDestroy = false;
        // Recorded once here; DoExplosion adds its camera and up offsets to this stored value, not
        // to the current position.
        ExplosionPosition = this.transform.position;
        _explosion = null;

        collider.gameObject.layer = Const.DefaultLayer;


        // Emission is switched on here and switched off by Update once _timeOut runs out.
        var particleSysrems = GetComponentsInChildren(typeof(ParticleSystem));
        foreach (ParticleSystem p in particleSysrems)
            p.enableEmission = true;
	}

    public float DelayHide = 5.0f;
    private float _timeOut = 1.0f;
    private float _time = 0.5f;
    float _speedDown = 2.0f; 

    public Vector3 ExplosionPosition;

    public float ExplosionToCameraOffset; 
    public float ExplosionUpOffset;
    private bool _enableDestroy = false;

    public GameObject Explosion;
    private GameObject _explosion;
    
	private void Update()
	{
        if (DelayHide > 0.0f)
        {
            DelayHide -= Time.deltaTime;
            if (DelayHide <= 0.0f)
            {
                DoExplosion();
            }
        }
        if (!_enableDestroy)
            return;
        // After the explosion this waits _timeOut (1 s by default) before cutting emission; the
        // sinking branch starts on the frame after it reaches zero.
        if (_timeOut > 0.0f)
        {
            _timeOut -= Time.deltaTime;
            if (_timeOut <= 0.0f)
            {
                var particleSystems = GetComponentsInChildren(typeof(ParticleSystem));
                foreach (ParticleSystem p in particleSystems)
                    p.enableEmission = false;
            }
        }
        else if (_time < 0.0f)
        {
            Destroy(gameObject);
            if (_explosion != null)
            {
                Destroy(_explosion);
            }
        }
        else {
            _time -= Time.deltaTime;
            transform.position += _speedDown * Vector3.down * Time.deltaTime;
        }
	}

	
	public void OnTriggerEnter(Collider other)
	{

        if (other.GetComponent<RootResponder>() is RootResponder)
        {
            // Skips colliders whose RootResponder points back to this object, so its own parts
            // cannot set it off.
            if (other.GetComponent<RootResponder>().RootObject != this.gameObject)
            {
                
                if (other.gameObject.layer == Const.EnemyTankLayer)
                {
                    // Disabling the box stops further trigger entries from calling DoExplosion
                    // again.
                    var collider = gameObject.GetComponent<BoxCollider>();
                    if (collider != null)
                       collider.enabled = false;
                    DoExplosion();
                    
                }
            
            }
        }

	}
    
    
    void DoExplosion()
    {
        _enableDestroy = true;

        // Moves the point toward the camera, against the screen-centre ray, by
        // ExplosionToCameraOffset plus 3 units, and up by ExplosionUpOffset; offsets of 2 and 1
        // place it 5 units toward the camera and 1 unit higher.
        ExplosionPosition += -1 * CameraRoot.ScreenCenterRay.direction * (ExplosionToCameraOffset + 3.0f) + Vector3.up * ExplosionUpOffset;
        EffectsRoot.PlayExplosion(EffectsRoot.ExplosionType.RocketExplosion, ExplosionPosition, false);
        if (Explosion != null)
        {
            _explosion = Instantiate(Explosion, ExplosionPosition, Quaternion.identity) as GameObject;
        }
    }

   
}
