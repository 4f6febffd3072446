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
		/// Gives a launch velocity at verticalAngle that reaches a target at distance d and height h:
		/// v = sqrt(g·d²·(1 + tan²φ) / (2 (d tan φ - h))). With d 20, height 0 and g 9.81, v is about 14.0.
		/// </summary>
		private Vector3 getVelocity (Vector3 targetPoint)
		{
				Vector3 toTarget = targetPoint - this.transform.position;
				
				float targetHeight = toTarget.y;
				toTarget.y = 0;
				
				float horizontalDistance = toTarget.magnitude;
				
				float fi = verticalAngle * Mathf.Deg2Rad;
				
				toTarget.y = horizontalDistance * Mathf.Tan (fi);
				
				float rise = horizontalDistance * Mathf.Tan (fi) - targetHeight;
				
				float velocity = Mathf.Sqrt (horizontalDistance * horizontalDistance * Physics.gravity.magnitude * (1 + Mathf.Tan (fi) * Mathf.Tan (fi)) / (2 * rise));
				
				// A target above the launch line makes rise negative, so the square root gives NaN. The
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
