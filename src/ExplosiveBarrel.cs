/*
 * Spawns an explosion effect, deals power damage to each EnemyAI and TankController within radius
 * units, then removes the barrel.
 */
using UnityEngine;

public class ExplosiveBarrel : MonoBehaviour {

	public GameObject explosionPrefab;
	private bool exploded;
	public int power = 1;
	public int radius = 3;

	public void Explode()
	{
		// Guard so that repeat calls before Destroy completes neither spawn another effect nor
		// deal damage twice.
		if(exploded)
			return;
		exploded = true;
		Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		if(radius > 0)
		{
			EnemyAI[] enemies = FindObjectsOfType<EnemyAI>();
			foreach(EnemyAI enemy in enemies)
			{
				if(Vector3.Distance(transform.position, enemy.transform.position) <= radius)
				enemy.AddDamage(power, false);
			}
			TankController[] tanks = FindObjectsOfType<TankController>();
			foreach(TankController tank in tanks)
			{
				if(Vector3.Distance(transform.position, tank.transform.position) <= radius)
					tank.AddDamage(power, true, -1, -1);
			}
		}
		Destroy(gameObject);
	}
}
