using UnityEngine;

/// <summary>
/// A tank's gun, or an enemy's when it has no mainTank. A tank's shells fly at enemies, an
/// enemy's at the player. A shot waits for reloadTime times ReloadAddive and makes fireCount
/// shells side by side; the perk factors go to each shell.
/// </summary>
public class Cannon : MonoBehaviour
{
    public enum CannonTouchControl { SingleTouch, AllTime }
    public enum BulletType { Projectile, MortarBomb }

    public TankController mainTank;
    public GameObject bulletPrefab;
    public Transform muzzle;
    public BulletType bulletType = BulletType.Projectile;
    public CannonTouchControl TouchControl = CannonTouchControl.SingleTouch;
    public int fireCount = 1;
    public float reloadTime = 1;
    public float FirepowerAddive = 1;
    public float ReloadAddive = 1;
    public float BlastRangeFactor = 1;
    public float CriticalFactor = 1;

    private float nextFireTime;

    private Transform Muzzle
    {
        get { return muzzle != null ? muzzle : transform; }
    }

    private BaseBullet.Target Target
    {
        get { return mainTank != null ? BaseBullet.Target.Enemy : BaseBullet.Target.Player; }
    }

    /// <summary>
    /// Fires straight shells when reloaded.
    /// </summary>
    public void Fire()
    {
        if (Reloaded())
        {
            FireProjectile(false);
        }
    }

    /// <summary>
    /// Launches mortar bombs at a ground point when reloaded.
    /// </summary>
    public void Fire(Vector3 point, bool isEnemy)
    {
        if (!Reloaded())
        {
            return;
        }
        for (int i = 0; i < fireCount; i++)
        {
            Vector3 side = Side(i);
            MakeShell(side).StartMove(Target, point + side, isEnemy);
        }
        SendShot(false);
    }

    /// <summary>
    /// Makes the shells at once, without the reload. remote is true for the echo of another
    /// client's shot (TankController's Fire RPC), which is not sent on again.
    /// </summary>
    public void FireProjectile(bool remote)
    {
        for (int i = 0; i < fireCount; i++)
        {
            BaseBullet bullet = MakeShell(Side(i));
            bullet.StartMove(Target, mainTank == null);
            bullet.GetComponent<Rigidbody>().velocity = Muzzle.forward * bullet.speed;
        }
        SendShot(remote);
    }

    private bool Reloaded()
    {
        if (Time.time < nextFireTime)
        {
            return false;
        }
        nextFireTime = Time.time + reloadTime * ReloadAddive;
        return true;
    }

    /// <summary>
    /// Shells after the first sit one unit apart across the muzzle.
    /// </summary>
    private Vector3 Side(int i)
    {
        return Muzzle.rotation * Vector3.right * (i - (fireCount - 1) * 0.5f);
    }

    private BaseBullet MakeShell(Vector3 side)
    {
        GameObject go = (GameObject)Instantiate(bulletPrefab, Muzzle.position + side, Muzzle.rotation);
        BaseBullet bullet = go.GetComponent<BaseBullet>();
        bullet.SetOwner(mainTank);
        bullet.firepowerAddtive = FirepowerAddive;
        bullet.blastAddtive = BlastRangeFactor;
        bullet.criticalFactor = CriticalFactor;
        return bullet;
    }

    private void SendShot(bool remote)
    {
        if (mainTank != null && !remote)
        {
            mainTank.FireEvent();
        }
    }
}
