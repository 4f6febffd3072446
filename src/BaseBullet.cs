/*
 * Shared projectile logic. Subclasses call StartMove to record the target side and choose a
 * physics layer, and they call CheckCollisionWithGameObjects from their collision handlers. That
 * method rolls damage and a critical once. Then, going by the tag of the object hit, it explodes
 * and damages an enemy or player, breaks a breakable, or sets off a barrel. Explode freezes the
 * projectile and disables its collider. It spawns an effect, applies area damage and force when
 * the scaled radius is positive, marks the projectile exploded and destroys it after 3 seconds.
 */
using UnityEngine;

public class BaseBullet : MonoBehaviour {
		
	#region Values

	public enum Target { Player, Enemy }
	
	public int speed = 100;
	public float power = 1;
	public float radius = 0;
	
	public GameObject explosionPrefab;
	public GameObject explosionCriticalPrefab;

	protected Target target;

	public TankController owner;

	/// <summary>
	/// These runtime multipliers default to 1. firepowerAddtive scales damage, blastAddtive scales
	/// the blast radius, and criticalFactor scales the critical chance in area-damage rolls only.
	/// </summary>
	[System.NonSerialized]
	public float firepowerAddtive = 1;
	[System.NonSerialized]
	public float blastAddtive = 1;
	[System.NonSerialized]
	public float criticalFactor = 1;
		
	public bool allowsCriticalDamage = true;
	public float criticalChance = 0.2f;

	private bool isMultiplayer;

	protected bool isExploded;

	#endregion
	
	#region Movement

	public virtual void StartMove(Target target, bool isEnemy) {
		this.target = target;
		SetLayer(isEnemy);
		isMultiplayer = Multiplayer.IsMultiplayerGame;
	}

	public virtual void StartMove(Target target, Vector3 targetPoint, bool isEnemy) {
		this.target = target;
		SetLayer(isEnemy);
		isMultiplayer = Multiplayer.IsMultiplayerGame;
	}

	#endregion

	#region Owner

	public void SetOwner(TankController tank) {
		owner = tank;
	}

	#endregion

	#region Explode

	/// <summary>
	/// Falls back to the normal prefab when no critical prefab is set. A null result means no
	/// effect is spawned.
	/// </summary>
	private GameObject GetExplosionPrefab(bool isCritical) {
		GameObject prefab = null;
		if (isCritical) {
			prefab = explosionCriticalPrefab;
		} else {
			prefab = explosionPrefab;
		}
		
		if (prefab == null) {
			prefab = explosionPrefab;
		}

		return prefab;
	}
		
	protected void Explode(bool isCritical = false) {

		// Stops pending coroutines, such as a mine's timer, so a projectile that has already
		// exploded does not explode again.
		StopAllCoroutines();

		// Disabling the collider stops any further collision callbacks during the 3 seconds before
		// destruction.
		GetComponent<Collider>().enabled = false;

		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().Sleep();
		
		if (GetComponent<NavMeshAgent>() != null)
			GetComponent<NavMeshAgent>().enabled = false;

		GameObject prefab = GetExplosionPrefab(isCritical);
		if (prefab != null) {
			GameObject go = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
			Destroy(go, 3);
		}
		
		// Children are hidden so the projectile vanishes visually while the object lingers.
		foreach (Transform child in transform) {
			child.gameObject.SetActive(false);
		}
		
		// With radius 5 and blastAddtive 1.5, enemies, barrels and breakables within 7.5 are hit,
		// and rigidbodies within 15 are pushed.
		float raius = radius * blastAddtive;
		if (raius > 0) {

			EnemyAI[] enemies = FindObjectsOfType<EnemyAI>();
			foreach (EnemyAI enemy in enemies) {
				if (Vector3.Distance(transform.position, enemy.transform.position) <= raius) {
					// Each enemy gets its own damage and critical roll.
					enemy.AddDamage(CalculateDamage());
				}
			}
			
			ExplosiveBarrel[] barrels = FindObjectsOfType<ExplosiveBarrel>();
			foreach (ExplosiveBarrel barrel in barrels) {
				if (Vector3.Distance(transform.position, barrel.transform.position) <= raius) {
					barrel.Explode();
				}
			}
			
			BreakableObject[] breakables = FindObjectsOfType<BreakableObject>();
			foreach (BreakableObject breakable in breakables) {
				if (Vector3.Distance(transform.position, breakable.transform.position) <= raius) {
					breakable.StartBreak();
				}
			}
			
			Rigidbody[] bodies = FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody body in bodies) {
				// Projectiles and pickups are left out of the push.
				if (body.tag == "Bullet" || body.tag == "Pickup") continue;
				
				if (Vector3.Distance(transform.position, body.transform.position) <= raius * 2) {
					body.AddExplosionForce(25000, transform.position, raius * 2);
				}
			}
		}
		
		isExploded = true;
		Destroy(gameObject, 3);
	}
	
	#endregion
	
	#region Layers
	
	/// <summary>
	/// A shot aimed at enemies by a non-enemy goes on PlayerBullet. Every other combination,
	/// meaning an enemy shooter or a Player target, goes on EnemyBullet.
	/// </summary>
	private void SetLayer(bool isEnemy) {
		if (target == Target.Enemy && !isEnemy) {
			gameObject.layer = LayerMask.NameToLayer("PlayerBullet");
		} else if (target == Target.Player || isEnemy) {
			gameObject.layer = LayerMask.NameToLayer("EnemyBullet");
		}
	}
	
	#endregion

	#region Damage

	/// <summary>
	/// The critical chance is scaled by criticalFactor. For example, 0.2 × 1.5 gives 0.3, and a
	/// factor of 0 disables criticals.
	/// </summary>
	private float CalculateDamage() {
		float damage = power * firepowerAddtive;

		if (allowsCriticalDamage && criticalFactor > 0) {
			if (Random.Range(0, 1f) <= criticalChance * criticalFactor) {
				damage *= 2;
			}
		}

		return damage;
	}

	/// <summary>
	/// Used for direct hits. It ignores criticalFactor and reports whether the damage was doubled.
	/// </summary>
	private float CalculateDamage(out bool critical) {
		critical = false;

		float damage = power * firepowerAddtive;

		if (allowsCriticalDamage) {
			if (Random.Range(0, 1f) <= criticalChance) {
				critical = true;
				damage *= 2;
			}
		}
		
		return damage;
	}
	
	#endregion

	#region Collision

	protected void CheckCollisionWithGameObjects(Collision collision, bool destroyAnyway) {
		
		bool isCritical = false;
		// Damage is rolled before the tag checks, even when no branch ends up exploding.
		float damage = CalculateDamage(out isCritical);
		
		//Multiplayer
		if (isMultiplayer && collision.gameObject.tag == "Player") {
			Explode(isCritical);

			if (owner != null) {
				owner.OnHitPlayer(collision.transform.root.gameObject.GetComponent<TankController>());
			} else {
				Debug.Log ("Owner is null");
			}
		//Enemy
		} else if (target == Target.Enemy && collision.gameObject.tag == "Enemy") {
			Explode(isCritical);
			// Lifesteal applies only when AddDamage returns true. For example, livesMax 200 with
			// vampireFactor 0.1 heals 20.
			if (collision.gameObject.GetComponent<EnemyAI>().AddDamage(damage, isCritical)) {
				if (owner != null) {
					float vamp = owner.vampireFactor;
					if (vamp > 0) {
						owner.RepairTank(owner.livesMax * vamp);
					}
				}
			}
		//Player
		} else if (target == Target.Player && collision.gameObject.tag == "Player") {
			Explode(isCritical);
			collision.gameObject.GetComponent<TankController>().AddDamage(damage, isCritical);
		//Breakable
		} else if (collision.gameObject.tag == "Breakable") {
			Explode(isCritical);
			collision.gameObject.GetComponent<BreakableObject>().StartBreak();
		//Explosive
		} else if (collision.gameObject.tag == "Explosive") {
			Explode(isCritical);
			collision.gameObject.GetComponent<ExplosiveBarrel>().Explode();
		//Common
		} else if (destroyAnyway) {
			Explode(isCritical);
		}
	}
	
	#endregion

	#region RPG

	public void OnProjectileSeekAndKIlled() {
		// Keeps a repeated interception from exploding the projectile twice.
		if (isExploded) return;

		Explode();
	}

	#endregion
}
