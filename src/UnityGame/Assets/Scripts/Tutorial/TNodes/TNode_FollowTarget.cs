/*
 * Tutorial step that, for up to duration seconds, turns the player rotation transform toward the
 * aim point on the current weapon's enemy target. It stops early once the target is gone or dead.
 * The target is captured once at activation.
 */
using System;
using System.Collections;
using UnityEngine;

public class TNode_FollowTarget : TNode_Base
{
	private CameraRoot _camera;

	private Transform _playerRotation;

	private AIBehaviour _target;

	public float duration = 5f;

	private float _startTime = -1f;

	public new static string GetName()
	{
		return "Tutorial Follow Target";
	}

	public override void Activate()
	{
		base.Activate();
		this._camera = (UnityEngine.Object.FindObjectOfType(typeof(CameraRoot)) as CameraRoot);
		this._playerRotation = PlayerRoot.RotationTransform;
		this._target = PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget;
		this._startTime = Time.time;
		base.StartCoroutine(this.Follow());
	}

	private IEnumerator Follow()
	{
		while (Time.time - this._startTime < this.duration && this._target && this._target.IsAlive)
		{
			// The look direction is computed from the camera's position, then the original
			// position is restored, so only the rotation changes.
			Vector3 shootCameraPosition = this._playerRotation.position;
			this._playerRotation.position = this._camera.transform.position;
			this._playerRotation.LookAt(this._target.PointThatPlayerWillAim().point);
			this._playerRotation.position = shootCameraPosition;
			yield return null;
		}
		yield break;
	}
}
