/*
 * Intercepts projectiles tagged Bullet that enter this object's sphere trigger, using one unit of
 * ammo per interception. The trigger callbacks keep the list of candidate bullets. Each frame
 * Update takes the first bullet with a clear line of fire, sends it OnProjectileSeekAndKIlled,
 * shows a HUD text, plays a sound and uses up one round. StatePRO ties the enabled flag to the
 * trigger, so once ammo runs out no further bullets are tracked. LoadAmmo turns the trigger back
 * on only for a positive count.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ActivePRO : MonoBehaviour {

	public List<GameObject> _bulletsDetected = new List<GameObject>();
	public LayerMask _raycastCheckMask;
	public bool isEnabled = true;
	public int _ammoCount = 5;
	public AudioClip _interceptSound;

	private SphereCollider _collider;
	private TankController _tanlController;
	private bl_HUDText _hUDRoot;

	void Awake () {
		_collider = gameObject.GetComponent<SphereCollider>();
		_tanlController = gameObject.GetComponent<TankController>();
		_hUDRoot = FindObjectOfType<bl_HUDText>();
	}

	void Start () {
		//if pro ammo <= 0
		if (_ammoCount <= 0) {
		//disable PRO
			StatePRO(false);
		}
	}

	public void LoadAmmo(int count) {
		_ammoCount = count;
		StatePRO(_ammoCount > 0);
	}
	
	void Update () {
		if (!isEnabled) {
			return;
		}

		// Destroyed bullets compare equal to null in Unity, so they are dropped here before the
		// empty check.
		_bulletsDetected = _bulletsDetected.Where(item => item != null).ToList();
		if (_bulletsDetected.Count == 0) {
			return;
		}

		foreach (GameObject bullet in _bulletsDetected) {
			if (bullet != null) {

				RaycastHit hit;
				// The ray only reaches as far as the trigger radius. A bullet is intercepted when
				// nothing in the mask blocks the path, or when the first thing struck is itself
				// tagged Bullet.
				if (!Physics.Raycast(this.transform.position, bullet.transform.position - this.transform.position, out hit, _collider.radius, _raycastCheckMask.value) || (hit.collider != null && hit.collider.tag == "Bullet")) {
					bullet.SendMessage("OnProjectileSeekAndKIlled", SendMessageOptions.DontRequireReceiver);
					// The list is changed during the foreach, which only works because the loop
					// breaks right after, so at most one bullet is intercepted per frame.
					_bulletsDetected.Remove(bullet);

					if (_hUDRoot != null) {
						_hUDRoot.NewText(I2.Loc.ScriptLocalization.Get("Intercepted"), bullet.transform, Color.yellow, 16, 60, -1, 2.2f, bl_Guidance.LeftDown);
					}

					if (_interceptSound != null) {
						this.audio.PlayOneShot(_interceptSound);
					}

					// With the default 5 rounds, the fifth interception disables the trigger.
					_ammoCount--;
					//if PRO without ammo
					if (_ammoCount <= 0) {
						//disable PRO
						StatePRO(false);
					}
					//go out 
					break;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.tag != "Bullet") {
			return;
		}
		
		_bulletsDetected.Add(collider.gameObject);
	}
	
	void OnTriggerExit(Collider collider) {
		if (collider.gameObject.tag != "Bullet") {
			return;
		}
		
		_bulletsDetected.Remove(collider.gameObject);
	}

	/// <summary>
	/// Disabling also turns off the trigger, so no new shells get detected; enabling turns it back on.
	/// </summary>
	public void StatePRO(bool enabled) {
		isEnabled = enabled;
		_collider.enabled = isEnabled;
	}

}
