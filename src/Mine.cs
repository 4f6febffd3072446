/*
 * A projectile that explodes on its own destroyAfterSeconds after each enable. On contact it
 * explodes only for targets, breakables and explosives, because it passes false for destroyAnyway.
 */
using UnityEngine;
using System.Collections;

public class Mine : BaseBullet {
	
	public float destroyAfterSeconds = 5;
	
	void Start () {
		
	}
	
	void Update () {
		
	}

	void OnEnable() {
		StartCoroutine(ExplodeAfterSeconds());
	}
	
	private IEnumerator ExplodeAfterSeconds() {
		yield return new WaitForSeconds(destroyAfterSeconds);
		
		Explode();
	}

	public override void StartMove(Target target, bool isEnemy) {
		base.StartMove(target, isEnemy);
	}
	
	void OnCollisionEnter(Collision collision) {
		CheckCollisionWithGameObjects(collision, false);
	}
}
