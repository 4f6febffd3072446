// The host's scene data, part 2: the prefabs and assets (Unity keeps them as prefab files and Resources).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static GameObject explosion, shell, mortarShell, enemyShell, enemy, tank1, tank2, tank3;

    // Builds the assets when the engine has none (at the first load and after EngineHost.Reset);
    // called from the scene builders, so that the prefabs get no Awake.
    static void Assets()
    {
        if (Resources.Load("Tank1") != null)
        {
            return;
        }
        explosion = EngineHost.MakeAsset(Go("Explosion"));
        shell = Shell<MortarBomb>("Shell", false, 0);
        mortarShell = Shell<MortarBomb>("MortarShell", true, 3);
        enemyShell = Shell<MortarBomb>("EnemyShell", false, 0);
        enemyShell.GetComponent<MortarBomb>().power = 0.5f;
        // The mine weapon's shell: speed 0, so it lies where it is laid until a target touches it
        // or its fuse ends, then blasts in its radius.
        mineShell = Shell<Mine>("Mine", false, 3);
        mineShell.GetComponent<Mine>().speed = 0;

        // The enemy that survival spawns; the missions place copies of it.
        enemy = Go("Enemy");
        enemy.tag = "Enemy";
        enemy.AddComponent<SphereCollider>().radius = 1;
        EnemyAI ai = enemy.AddComponent<EnemyAI>();
        ai.health = 2;
        ai.attackRange = 12;
        ai.explosionPrefab = explosion;
        ai.cannon = Gun(enemy, enemyShell, 4, false);
        EngineHost.MakeAsset(Layer(enemy, 9));

        tank1 = Tank("Tank1", "Tank1", 5, shell, false, 1);
        tank2 = Tank("Tank2", "Tank2", 7, mortarShell, true, 1);
        AutoCannon turret = Add<AutoCannon>("Turret", tank2, new Vector3(0, 0.5f, -0.5f));
        turret.bulletType = AutoCannon.BulletType.Bounce;
        Layer(turret.gameObject, 8);
        // A missile launcher, empty: the turret's shell upgrade passes it by.
        AutoCannon launcher = Add<AutoCannon>("Launcher", tank2, new Vector3(0, 0.5f, 0.5f));
        launcher.bulletType = AutoCannon.BulletType.HomingMissile;
        Layer(launcher.gameObject, 8);
        tank3 = Tank("Tank3", "Tank3", 10, shell, false, 0.5f);
        GameObject net = Tank("NetTank", "Tank1", 5, shell, false, 1);
        net.AddComponent<PhotonView>();
        foreach (GameObject tank in new[] { tank1, tank2, tank3, net })
        {
            EngineHost.AddResource(tank.name, tank);
        }

        // Perks: SkillSystem loads every prefab under "SkillList/".
        Perk<SkillGainFirepower>("Skill_Firepower");
        Perk<SkillSpeed>("Skill_Speed");
        Perk<SkillReloadSpeed>("Skill_ReloadSpeed");
        Perk<SkillBlastFirepower>("Skill_BlastFirepower");
        Perk<SkillArmor>("Skill_Armor");
        Perk<SkillVampire>("Skill_Vampire");
        Perk<SkillActiveProtection>("Skill_ActiveProtection");
        Perk<SkillActiveRepair>("Skill_ActiveRepair").Procent = 0.1f;
        Perk<SkillCriticalDamage>("Skill_CriticalDamage");
    }

    // A shell: straight (no gravity, speed 25), a mortar's (falls, blasts in radius) or a mine.
    static GameObject Shell<T>(string name, bool gravity, float radius) where T : BaseBullet
    {
        GameObject go = Go(name);
        go.tag = "Bullet";
        go.AddComponent<Rigidbody>().useGravity = gravity;
        go.AddComponent<SphereCollider>().radius = 0.3f;
        T bomb = go.AddComponent<T>();
        bomb.speed = 25;
        bomb.power = 1;
        bomb.radius = radius;
        bomb.criticalChance = 0.2f;
        bomb.explosionPrefab = explosion;
        return EngineHost.MakeAsset(go);
    }

    // A cannon with its muzzle in front (outside a body of radius 1).
    static Cannon Gun(GameObject parent, GameObject bullet, float reload, bool mortar)
    {
        Cannon gun = Add<Cannon>("cannon", parent);
        gun.bulletPrefab = bullet;
        gun.reloadTime = reload;
        gun.bulletType = mortar ? Cannon.BulletType.MortarBomb : Cannon.BulletType.Projectile;
        gun.muzzle = Go("Muzzle", gun, new Vector3(0, 0.5f, 1.5f)).transform;
        return gun;
    }

    // A player tank: body, cannon, active protection (empty until the perk), repair (off until
    // the perk), shadow, a hidden antenna and the name-and-health bar shown over other players.
    static GameObject Tank(string name, string id, float lives, GameObject bullet, bool mortar, float reload)
    {
        GameObject go = Go(name);
        go.tag = "Player";
        TankController tank = go.AddComponent<TankController>();
        tank.TankID = id;
        tank.livesMax = tank.lifes = lives;
        tank.tankMoveSpeed = 250;
        tank.explosionPrefab = explosion;
        tank.AutoAimLayerMask = 1 << 9;
        go.AddComponent<Rigidbody>().useGravity = false;
        SphereCollider sensor = go.AddComponent<SphereCollider>();
        sensor.isTrigger = true;
        sensor.radius = 4;
        ActivePRO pro = go.AddComponent<ActivePRO>();
        pro._ammoCount = 0;
        pro._raycastCheckMask = 1;
        go.AddComponent<ActiveRepair>().repairPower = 0;
        go.AddComponent<AudioSource>();
        go.AddComponent<DrawTankShadow>().shadow = Go("Shadow", go);
        tank.body = Go("body", go).transform;
        tank.body.tag = "Player";
        tank.body.gameObject.AddComponent<SphereCollider>().radius = 1;
        tank.cannon = Gun(go, bullet, reload, mortar);
        Go("Antenna", go, default, false);
        HealthBar bar = Add<HealthBar>("HealthBar", go, default, false);
        bar.canvasGroup = bar.gameObject.AddComponent<CanvasGroup>();
        bar.playerName = Txt("PlayerName", bar);
        bar.healthText = Txt("Health", bar);
        tank.MultiplayerHealthBar = bar;
        return EngineHost.MakeAsset(Layer(go, 8));
    }

    static T Perk<T>(string id) where T : SkillBase
    {
        T perk = Go(id).AddComponent<T>();
        perk._id = id;
        perk._description = id + "_Desc";
        EngineHost.AddResource(SkillSystem.SKILL_PATH + id, perk.gameObject);
        return perk;
    }

    // The layer for the object and all under it.
    static GameObject Layer(GameObject go, int layer)
    {
        Array.ForEach(go.GetComponentsInChildren<Transform>(true), t => t.gameObject.layer = layer);
        return go;
    }

    // The "Mines" upgrade's shell, built in Assets().
    static GameObject mineShell;

    // Shop data: tanks by price and per-tank upgrades (missions and the deathmatch read it).
    static void ShopData()
    {
        Shop shop = Add<Shop>("Shop");
        shop.AlwaysHaveItem = new List<string> { "Tank1" };
        shop.Tanks = new List<ShopItemTank>
        {
            new ShopItemTank { Id = "Tank1", Price = 0, Prefab = tank1, Icon = new Sprite("Tank1") },
            new ShopItemTank { Id = "Tank2", Price = 300, Prefab = tank2, Icon = new Sprite("Tank2"), UpgradePriceModificator = 1.5f },
            new ShopItemTank { Id = "Tank3", Price = 100000, Prefab = tank3, Icon = new Sprite("Tank3"), UpgradePriceModificator = 2 },
        };
        shop.UpgradesList = new List<ShopItemUpgrade>
        {
            Upgrade("Armor", ShopItemUpgrade.UpgradeBehaviour.HEALTH, 100, "Tank1", "Tank2"),
            Upgrade("Engine", ShopItemUpgrade.UpgradeBehaviour.SPEED, 150, "Tank1"),
            Upgrade("Mortar", ShopItemUpgrade.UpgradeBehaviour.CHANGEWEAPON, 200, "Tank1"),
            Upgrade("TurretShells", ShopItemUpgrade.UpgradeBehaviour.CHANGEAUTOWEAPON, 120, "Tank2"),
            Upgrade("TwinTurret", ShopItemUpgrade.UpgradeBehaviour.REPLACEFIRECOUNT, 90, "Tank2"),
            Upgrade("TwinCannon", ShopItemUpgrade.UpgradeBehaviour.CHANGEMINEWEAPONFIRECOUNT, 80, "Tank1"),
            Upgrade("Antenna", ShopItemUpgrade.UpgradeBehaviour.UNHIDEOBJECTBYNAME, 50, "Tank1"),
            Upgrade("Mines", ShopItemUpgrade.UpgradeBehaviour.CHANGEWEAPON, 250, "Tank1"),
        };
        shop.UpgradesList[2].RefabToReplace = mortarShell;
        shop.UpgradesList[3].RefabToReplace = shell;
        shop.UpgradesList[3].BehaviourTarget = ShopItemUpgrade.UpgradeBehaviourTarget.BOUNCETURRETS;
        shop.UpgradesList[4].IntToReplace = 2;
        shop.UpgradesList[5].IntToReplace = 2;
        shop.UpgradesList[6].StringToReplace = "Antenna";
        shop.UpgradesList[7].RefabToReplace = mineShell;
    }

    static ShopItemUpgrade Upgrade(string id, ShopItemUpgrade.UpgradeBehaviour kind, int price, params string[] tanks)
    {
        return new ShopItemUpgrade { Id = id, Behaviour = kind, Price = price, RequairedTankId = new List<string>(tanks), DescriptionId = "Upgrade_" + id, Icon = new Sprite(id) };
    }
}
