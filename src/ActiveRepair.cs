/*
 * Starts a single repair once the tank's health fraction falls to repairPower or below. The
 * _startRepair flag keeps Update from starting the coroutine more than once. Neither that flag nor
 * repairQuota is ever reset, so the repair runs at most once for this component.
 */
using UnityEngine;
using System.Collections;

public class ActiveRepair : MonoBehaviour
{
	public float repairPower = 0.5f;

	private bool isEnabled = true;
	private TankController _tankController;
	private bl_HUDText _hUDRoot;
	private bool _startRepair;

	void Awake ()
	{
		_tankController = this.gameObject.GetComponent<TankController> ();
		_hUDRoot = FindObjectOfType<bl_HUDText> ();
	}

	public void SetRepairForce (float force)
	{
		repairPower = force;
		// A power of 0 or less turns the repair off.
		isEnabled = repairPower > 0;
	}

	void Start ()
	{
		isEnabled = repairPower > 0;

	}

	void Update ()
	{
		if (!isEnabled)
			return;

		// With livesMax 100 and lifes 40, the fraction is 0.4. That starts the repair when
		// repairPower is 0.5.
		float healthFraction = (1.0f / _tankController.livesMax) * _tankController.lifes;
		if (healthFraction <= repairPower) {
			if (_startRepair) {
				return;
			}
			StartCoroutine (StartRepair ());
			_startRepair = true;
		}
	}

	private float repairQuota = 0;

	private IEnumerator StartRepair ()
	{
		if (_hUDRoot != null) {
			_hUDRoot.NewText (I2.Loc.ScriptLocalization.Get ("RepairStart"), transform, Color.green, 16, 60, -1, 2.2f, bl_Guidance.LeftDown);
		}
		int repairIterations = 5;
		while (repairQuota < repairPower) {
			yield return new WaitForSeconds (1);
			if (_tankController.IsAlive ()) {
				// With livesMax 100 and power 0.5, each tick heals 10. The quota goes 0.2, 0.4,
				// 0.6, so the loop ends after three ticks and 30 healed.
				float repairValue = _tankController.livesMax / repairIterations * repairPower;
				_tankController.RepairTank (repairValue);
				repairQuota += (1f / repairIterations);
				if (repairQuota >= 1) {
					break;
				}
			} else {
				break;
			}
		}
	}
}
