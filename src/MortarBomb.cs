using UnityEngine;

public class MortarBomb : BaseBullet
{

		private float verticalAngle = 45;
		
		void Start ()
		{
				
		}

		public override void StartMove (Target target, Vector3 targetPoint, bool isEnemy)
		{
				base.StartMove (target, targetPoint, isEnemy);

				GetComponent<Rigidbody>().velocity = getVelocity(targetPoint);
		}

		/// <summary>
		/// Gives a launch velocity at verticalAngle. Range is adjusted by target height, then v =
		/// sqrt(d·g / sin 2φ). With d 20, height 0 and g 9.81, v is about 14.0.
		/// </summary>
		private Vector3 getVelocity (Vector3 target)
		{
				Vector3 toTarget = target - this.transform.position;
				
				float targetHeight = toTarget.y;
				toTarget.y = 0;
				
				float horizontalDistance = toTarget.magnitude;
				
				float fi = verticalAngle * Mathf.Deg2Rad;
				
				toTarget.y = horizontalDistance * Mathf.Tan (fi);
				
				horizontalDistance += targetHeight / Mathf.Tan (fi);
				
				float velocity = Mathf.Sqrt (horizontalDistance * Physics.gravity.magnitude / Mathf.Sin (2 * fi));
				
				// A target far enough below makes d negative, so the square root gives NaN. The
				// fallback is speed 1 toward the target.
				if (!float.IsNaN (velocity))
						return velocity * toTarget.normalized;
				else
						return 1f * toTarget.normalized;
		}

		void OnCollisionEnter (Collision collision)
		{
				CheckCollisionWithGameObjects (collision, true);
		}
}
