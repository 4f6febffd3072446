/*
 * Start links the turret to the nearest TankController at or above it and caches Gameplay. Each
 * Update then checks the gates, picks the closest EnemyAI, turns the turret toward it on the
 * ground plane and spawns the shells.
 */
using UnityEngine;

/// <summary>
/// A turret on the tank that turns to the nearest enemy within range and fires fireCount shells
/// at it on each reload, while the game is running and its tank is alive.
/// </summary>
public class AutoCannon : MonoBehaviour
{
    public enum BulletType { Simple, Bounce, HomingMissile }

    public BulletType bulletType = BulletType.Simple;
    public GameObject bulletPrefab;
    public Transform muzzle;
    public int fireCount = 1;
    public float range = 10;
    public float reload = 1;

    private float nextFireTime;
    private TankController owner;
    private Gameplay gameplay;

    void Start()
    {
        // The walk stops at the first TankController found. If there is none, owner stays null and
        // the alive check in Update is skipped.
        for (Transform t = transform; t != null && owner == null; t = t.parent)
        {
            owner = t.GetComponent<TankController>();
        }
        gameplay = FindObjectOfType<Gameplay>();
    }

    void Update()
    {
        if (bulletPrefab == null || gameplay == null || !gameplay.isPlaying() || (owner != null && !owner.IsAlive()) || Time.time < nextFireTime)
        {
            return;
        }
        EnemyAI nearest = null;
        // Starting at range rules out farther enemies. With d <= best, a tie goes to the later
        // enemy found.
        float best = range;
        foreach (EnemyAI enemy in FindObjectsOfType<EnemyAI>())
        {
            float d = Vector3.Distance(transform.position, enemy.transform.position);
            if (d <= best)
            {
                best = d;
                nearest = enemy;
            }
        }
        if (nearest == null)
        {
            return;
        }
        Vector3 dir = nearest.transform.position - transform.position;
        dir.y = 0;
        // An enemy directly above or below leaves no direction, so the turret keeps its rotation.
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
        // The timer starts only once a target exists, so an idle turret fires as soon as an enemy
        // comes into range.
        nextFireTime = Time.time + reload;
        Transform from = muzzle != null ? muzzle : transform;
        for (int i = 0; i < fireCount; i++)
        {
            // For example, fireCount 3 gives offsets -1, 0 and 1 along the muzzle's right axis,
            // and fireCount 2 gives -0.5 and 0.5.
            Vector3 side = from.rotation * Vector3.right * (i - (fireCount - 1) * 0.5f);
            GameObject go = (GameObject)Instantiate(bulletPrefab, from.position + side, from.rotation);
            BaseBullet bullet = go.GetComponent<BaseBullet>();
            bullet.SetOwner(owner);
            bullet.StartMove(BaseBullet.Target.Enemy, false);
            bullet.GetComponent<Rigidbody>().velocity = from.forward * bullet.speed;
        }
    }
}
