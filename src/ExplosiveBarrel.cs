using UnityEngine;

public class ExplosiveBarrel : MonoBehaviour {

	public GameObject explosionPrefab;
	private bool exploded;
	public int power = 1;
	public int radius = 3;

	public void Explode()
	{
		if(exploded)
			return;
		exploded = true;
		GameObject exp = (GameObject)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		if(radius > 0)
		{
			// Only enemies and tanks within radius, inclusive, take power damage; at radius 0 or
			// below the barrel explodes and vanishes without hurting anything.
			EnemyAI[] all = FindObjectsOfType<EnemyAI>();
			foreach(EnemyAI e in all)
			{
				if(Vector3.Distance(transform.position, e.transform.position) <= radius)
				e.AddDamage(power, false);
			}
			TankController[] cont = FindObjectsOfType<TankController>();
			foreach(TankController t in cont)
			{
				if(Vector3.Distance(transform.position, t.transform.position) <= radius)
					t.AddDamage(power, true, -1, -1);
			}
		}
		Destroy(gameObject);
	}
}
