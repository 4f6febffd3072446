using UnityEngine;

/// <summary>
/// An enemy: while the game is running it aims its cannon at the living player tank within
/// attackRange and fires. Hits take health; the killing hit counts it off in Gameplay, explodes
/// it and destroys it.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    public float health = 3;
    public float attackRange = 15;
    public Cannon cannon;
    public GameObject explosionPrefab;

    private float maxHealth;
    private bool isDead;
    private TankController player;
    private Gameplay gameplay;

    void Awake()
    {
        maxHealth = health;
    }

    /// <summary>
    /// Readies an enemy that survival spawned during the game: full health, a fresh target.
    /// </summary>
    public void OnSpawn()
    {
        health = maxHealth;
        isDead = false;
        player = null;
    }

    void Update()
    {
        if (gameplay == null)
        {
            gameplay = FindObjectOfType<Gameplay>();
        }
        if (isDead || cannon == null || gameplay == null || !gameplay.isPlaying())
        {
            return;
        }
        if (player == null)
        {
            player = FindObjectOfType<TankController>();
        }
        if (player == null || !player.IsAlive())
        {
            return;
        }
        Vector3 dir = player.transform.position - cannon.transform.position;
        dir.y = 0;
        if (dir == Vector3.zero || Vector3.Distance(transform.position, player.transform.position) > attackRange)
        {
            return;
        }
        cannon.transform.rotation = Quaternion.LookRotation(dir);
        if (cannon.bulletType == Cannon.BulletType.MortarBomb)
        {
            cannon.Fire(player.transform.position, true);
        }
        else
        {
            cannon.Fire();
        }
    }

    /// <summary>
    /// Returns true only for the killing hit.
    /// </summary>
    public bool AddDamage(float damage, bool critical = false)
    {
        if (isDead)
        {
            return false;
        }
        health -= damage;
        bl_HUDText hud = FindObjectOfType<bl_HUDText>();
        if (hud != null)
        {
            hud.NewText("-" + damage.ToString(), transform, critical ? Color.yellow : Color.red, critical ? 24 : 16, 60, -1, 2.2f, bl_Guidance.LeftDown);
        }
        if (health > 0)
        {
            return false;
        }
        isDead = true;
        Gameplay game = FindObjectOfType<Gameplay>();
        if (game != null)
        {
            game.DecreaseEnemiesCount(this);
        }
        if (explosionPrefab != null)
        {
            Destroy(Instantiate(explosionPrefab, transform.position, Quaternion.identity), 2);
        }
        Destroy(gameObject);
        return true;
    }
}
