// The host's scene data, part 1: the scenes, built in code (Unity would load scene files).
// Names, positions and numbers are those that the game's scripts and the tests rely on.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // Layers and their collisions (Unity's project settings), then the scenes in build order.
    // Safe to call again: every step replaces what it set before.
    public static void Register()
    {
        // Names layers 8 to 11 in order: Player is 8, Enemy 9, PlayerBullet 10 and EnemyBullet 11.
        // Prefabs.cs puts tanks and turrets on 8 and the enemy on 9, and the tanks' auto-aim mask
        // 1 << 9 is the Enemy layer.
        string[] layers = { "Player", "Enemy", "PlayerBullet", "EnemyBullet" };
        for (int i = 0; i < layers.Length; i++)
        {
            LayerMask.AddLayer(8 + i, layers[i]);
        }
        // Objects on PlayerBullet (10) pass through Player (8), and objects on EnemyBullet (11)
        // pass through Enemy (9). The last three calls mean nothing on the two bullet layers
        // collides with anything on either bullet layer, its own included.
        Physics.IgnoreLayerCollision(10, 8);
        Physics.IgnoreLayerCollision(11, 9);
        Physics.IgnoreLayerCollision(10, 10);
        Physics.IgnoreLayerCollision(11, 11);
        Physics.IgnoreLayerCollision(10, 11);
        // EngineHost keeps each builder and runs it when that scene loads. Level1 gets three enemy
        // points and Level2 two. The survival scenes differ only in the record key, which must
        // match the RecordHashId that Menu gives each level.
        EngineHost.RegisterScene("menu", Menu);
        EngineHost.RegisterScene("Level1", () => Mission(new Vector3(10, 0, 0), new Vector3(0, 0, 10), new Vector3(2, 0, -10)));
        EngineHost.RegisterScene("Level2", () => Mission(new Vector3(-10, 0, 6), new Vector3(10, 0, 6)));
        EngineHost.RegisterScene("Survival1", () => Survival("SurvivalRecord_Desert"));
        EngineHost.RegisterScene("Survival2", () => Survival("SurvivalRecord_Winter"));
        EngineHost.RegisterScene("MultiplayerMap", Deathmatch);
    }

    // Small builders: an object (under a parent, a GameObject or a component of one, at a local
    // position), a component on a new object, a text.
    static GameObject Go(string name, object parent = null, Vector3 position = default, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A GameObject parent gives its own transform and a Component gives its object's
        // transform. Any other value, or null, leaves the object at the root.
        Transform to = (parent as GameObject)?.transform ?? (parent as Component)?.transform;
        if (to != null)
        {
            // With false, the parent keeps no world pose for the child, so the localPosition set
            // next is relative to the parent.
            go.transform.SetParent(to, false);
        }
        go.transform.localPosition = position;
        // Commands.Active and Find skip an inactive object and everything under it, so templates
        // built with active false cannot be found by name.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the new component. Because Go accepts a Component as parent, the result can be
    /// passed straight on as the parent of the next builder.
    /// </summary>
    static T Add<T>(string name, object parent = null, Vector3 position = default, bool active = true) where T : Component => Go(name, parent, position, active).AddComponent<T>();

    static Text Txt(string name, object parent, string text = "", bool active = true)
    {
        Text t = Add<Text>(name, parent, default, active);
        t.text = text;
        return t;
    }

    // A panel that the game shows with its "show_panel" clip (an instant clip to alpha 1).
    static CanvasGroup Panel(string name, object parent, bool active = true)
    {
        CanvasGroup group = Add<CanvasGroup>(name, parent, default, active);
        // The panel starts transparent and lets raycasts through. Commands.Visible treats a text
        // under alpha 0 as not shown, so its texts stay out of "show" until the clip's action sets
        // alpha to 1.
        group.alpha = 0;
        group.blocksRaycasts = false;
        group.gameObject.AddComponent<Animation>().AddClip("show_panel", 0.5f, () => group.alpha = 1);
        return group;
    }

    // In every scene: camera, event system, perks, statistics, money, floating texts.
    static void Common()
    {
        // The prefabs must exist before the scene refers to them. Assets returns early when Tank1
        // is already a resource, so loading another scene reuses the same prefabs.
        Assets();
        GameObject cam = Go("Main Camera", null, new Vector3(0, 30, 0));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();
        Add<EventSystem>("EventSystem");
        Add<SkillSystem>("SkillSystem");
        // Two statistic labels, in order: Kills, then Deaths.
        Add<PlayerInfo>("PlayerInfo").StatsLabel = new List<StatisticLabel> { new StatisticLabel { _name = "Kills" }, new StatisticLabel { _name = "Deaths" } };
        MoneyLabel money = Add<MoneyLabel>("MoneyLabel");
        money.moneyLText = money.gameObject.AddComponent<Text>();
        Add<bl_HUDText>("HUD");
    }

    // Gameplay with its panels, the pause menu and the player's HUD (missions, survival, deathmatch).
    static void Game()
    {
        Common();
        Gameplay game = Add<Gameplay>("Gameplay");
        game.gameObject.AddComponent<AudioSource>();
        game.ingamePanel = Add<CanvasGroup>("IngamePanel", game);
        game.enemyCounterText = Txt("EnemyCounter", game.ingamePanel);
        game.startText = Txt("StartText", game.ingamePanel, "Click to start").gameObject;
        // The assignment inside the call stores the new panel in winPanel and also makes it the
        // text's parent. The win and lose texts therefore stay hidden until their panel's clip
        // runs.
        Txt("WinText", game.winPanel = Panel("WinPanel", game), "Mission complete");
        Txt("LoseText", game.losePanel = Panel("LosePanel", game), "Mission failed");
        // The wave panel is inactive as well as transparent, so its text is not even walked until
        // the game activates it.
        game.survivalWaveCompletedPanel = Panel("WavePanel", game, false);
        game.SurvivalWaveText = Txt("WaveText", game.survivalWaveCompletedPanel);
        game.SurvivalStartGroup = Go("SurvivalStartGroup", game, default, false);
        game.SurvivalStatsText = Txt("SurvivalStats", game.SurvivalStartGroup);
        game.SurvivalStatsRecord = Txt("SurvivalRecord", game.SurvivalStartGroup);
        game.TimerText = Txt("Timer", game, "", false);
        game.ScoreUiMultiplayer = Add<CanvasGroup>("ScoreUiMultiplayer", game, default, false);
        // The pause menu sits at the scene root, not under Gameplay. Only its child PausePanel
        // starts inactive.
        game.pausePanel = Add<bl_PauseMenu>("PauseMenu");
        game.pausePanel.PausePanel = Go("PausePanel", game.pausePanel, default, false);
        Txt("PauseText", game.pausePanel.PausePanel, "Paused");

        PlayerHealthbar health = Add<PlayerHealthbar>("PlayerHealth");
        health.lifesText = health.gameObject.AddComponent<Text>();
        LifeBar lives = Add<LifeBar>("LifeBar");
        // The array always holds five images, whatever the tank's lives, for example 10 on Tank3.
        lives.lifeImages = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            lives.lifeImages[i] = Add<Image>("Life", lives);
        }
        Add<_CameraShake>("CameraShake");
        // The two sticks sit at x 100 and x 700, both at y 100.
        Stick("JoystickLeft", 100);
        Stick("JoystickRight", 700);
    }

    // A joystick at screen point (x, 100), 60 pixels in radius.
    static void Stick(string name, float x)
    {
        // As a root object, its local position is also its screen point.
        Joystick stick = Add<Joystick>(name, null, new Vector3(x, 100, 0));
        stick.radius = 60;
        stick.tag = "Joystick";
    }

    // A mission: the game, the player's Tank1 at the origin (PlayerEquipment swaps it for the
    // equipped tank), the shop, and the enemies at the given points; with enemies, also the
    // shop's next level, a barrel and a crate.
    static void Mission(params Vector3[] enemies)
    {
        Game();
        // The player's tank is a copy of the Tank1 prefab and goes in before PlayerEquipment,
        // which swaps it for the equipped tank.
        Object.Instantiate(tank1, Vector3.zero, Quaternion.identity);
        Add<PlayerEquipment>("PlayerEquipment");
        Add<AdsBehaviour>("Ads").CampaignReady = true;
        ShopData();
        ShopScreen();
        foreach (Vector3 at in enemies)
        {
            // Every copy is renamed Enemy, so Find addresses them as Enemy#1, Enemy#2 and so on,
            // in creation order. Their health goes from the prefab's 2 to 3.
            GameObject e = Object.Instantiate(enemy, at, Quaternion.identity);
            e.name = "Enemy";
            e.GetComponent<EnemyAI>().health = 3;
        }
        // Survival calls Mission with no points and stops here, so it has no GameButtonEvents,
        // barrel or crate.
        if (enemies.Length == 0)
        {
            return;
        }
        Add<GameButtonEvents>("GameButtonEvents");
        // The barrel's blast radius is 3. Level1's third enemy at (2, 0, -10) is sqrt(2² + 2²) ≈
        // 2.83 units from the barrel at (0, 0, -8), so it is inside that radius.
        ExplosiveBarrel barrel = Add<ExplosiveBarrel>("Barrel", null, new Vector3(0, 0, -8));
        barrel.tag = "Explosive";
        barrel.radius = 3;
        barrel.power = 1;
        barrel.explosionPrefab = explosion;
        // The barrel's collider has radius 0.7; the crate's SphereCollider keeps the default size.
        barrel.gameObject.AddComponent<SphereCollider>().radius = 0.7f;
        BreakableObject crate = Add<BreakableObject>("Crate", null, new Vector3(-8, 0, 0));
        crate.tag = "Breakable";
        crate.gameObject.AddComponent<SphereCollider>();
    }

    // The shop screen: five tabs with list templates, and the message box.
    static void ShopScreen()
    {
        ShopInterface ui = Add<ShopInterface>("ShopInterface");
        ui.gameObject.AddComponent<AudioSource>();
        ui.PremiumMenuButton = Go("PremiumButton", ui);
        // Tab appends to ui.Tabs in call order: Shop, Upgrade, UpgradeTank, Skills, Bonus.
        PanelTab tabShop = Tab(ui, "TabShop", "Shop"), tabUp = Tab(ui, "TabUpgrade", "Upgrade");
        PanelTab tabTank = Tab(ui, "TabUpgradeTank", "UpgradeTank"), tabSkills = Tab(ui, "TabSkills", "Skills");
        PanelTab tabBonus = Tab(ui, "TabBonus", "Bonus");

        ui.ScrollContentRect = Go("ShopContent", tabShop);
        // Item templates are inactive children of their content objects, so Find never returns a
        // template, only active copies.
        ShopItem item = Add<ShopItem>("ShopItem", ui.ScrollContentRect, default, false);
        item.gameObject.AddComponent<Image>();
        item.Icon = Add<Image>("Icon", item);
        item.Price = Go("Price", item);
        item.PriceText = Txt("PriceText", item.Price);
        item.Bought = Txt("Bought", item, "Bought").gameObject;
        item.Equiped = Txt("Equiped", item, "Equipped").gameObject;
        ui.ItemReference = item.gameObject;
        ui.ScrollBar = Add<Scrollbar>("ShopScroll", tabShop);

        ui.UpgradeScrollContentRect = Go("UpgradeContent", tabUp);
        UpgradeItem tank = Add<UpgradeItem>("UpgradeItem", ui.UpgradeScrollContentRect, default, false);
        tank.gameObject.AddComponent<Image>();
        tank.Icon = Add<Image>("Icon", tank);
        ui.UpgradeItemReference = tank.gameObject;
        ui.UpgradeScrollBarl = Add<Scrollbar>("UpgradeScroll", tabUp);

        ui.TankIco = Add<Image>("TankIcon", tabTank);
        ui.UpgradeTankScrollContentRect = Go("UpgradeTankContent", tabTank);
        UpgradeTankItem up = Add<UpgradeTankItem>("UpgradeTankItem", ui.UpgradeTankScrollContentRect, default, false);
        up.gameObject.AddComponent<Image>();
        up.SelectedColor = Color.green;
        up.Icon = Add<Image>("Icon", up);
        // The "Owned" mark starts inactive inside a template that is itself inactive.
        up.Equiped = Txt("Equiped", up, "Owned", false).gameObject;
        ui.UpgradeTankItemReference = up.gameObject;
        ui.DescriptionText = Txt("Description", tabTank);
        ui.BoyRoor = Go("BuyUpgrade", tabTank);
        ui.Price = Txt("UpgradePrice", ui.BoyRoor);

        SkillUIBehaviour skills = Add<SkillUIBehaviour>("SkillUI", tabSkills);
        skills.SkillsText = skills.gameObject.AddComponent<Text>();
        SkillPointsUI points = Add<SkillPointsUI>("SkillPoints", tabSkills);
        points.SkillPointCountText = points.gameObject.AddComponent<Text>();
        // Outside the tabs, so that the bonus tab finds it too.
        Add<SkillSystemPointsCollector>("SkillPointsCollector", ui);
        Add<BonusTab>("Bonus", tabBonus);

        // The message box is a root object. Its panel, title, text and cancel button stay out of
        // Find until the panel is activated.
        MainMenuUiMessageBox box = Add<MainMenuUiMessageBox>("MessageBox");
        box.Panel = Go("MessagePanel", box, default, false);
        box.TitleText = Txt("MessageTitle", box.Panel);
        box.MessageText = Txt("MessageText", box.Panel);
        box.CancelButton = Txt("CancelButton", box.Panel, "Cancel").gameObject;
    }

    static PanelTab Tab(ShopInterface ui, string name, string tabName)
    {
        // ui.Tabs must already be a list, because Tab only appends to it. Name is the tab's own
        // key, which differs from the object name: "TabShop" versus "Shop".
        PanelTab tab = Add<PanelTab>(name, ui);
        tab.Name = tabName;
        ui.Tabs.Add(tab);
        return tab;
    }

    // Four spawn points 8 units around the origin.
    static void SpawnPoints()
    {
        // All four points share one name, so Find tells them apart as SpawnPoint#1 to #4: +x, -x,
        // +z and -z, in that order.
        Spawn spawn = Add<Spawn>("Spawn");
        Go("SpawnPoint", spawn, new Vector3(8, 0, 0));
        Go("SpawnPoint", spawn, new Vector3(-8, 0, 0));
        Go("SpawnPoint", spawn, new Vector3(0, 0, 8));
        Go("SpawnPoint", spawn, new Vector3(0, 0, -8));
    }

    // Survival: a mission without placed enemies; waves spawn at the spawn points on a countdown.
    // The record is saved under the given key (the menu's RecordHashId of the level).
    static void Survival(string record)
    {
        // Runs the whole Mission build first. That creates the Gameplay found below, so this order
        // must be kept.
        Mission();
        SurvivalSettings settings = Add<SurvivalSettings>("SurvivalSettings");
        settings.SurvivalRecorsString = record;
        settings.SurvivalEnemyMinimumLevel = 0;
        Add<TimeController>("TimeController");
        SpawnPoints();
        // Gameplay is built only in Game, and Mission calls Game once per scene, so this finds
        // that one object. The list holds the enemy prefab twice.
        Object.FindObjectOfType<Gameplay>().enemyListReference = new List<GameObject> { enemy, enemy };
    }

    // The menu: survival levels, the Photon lobby, version, leaderboard, money, a spinning logo.
    static void Menu()
    {
        Common();
        LevelManager levels = Add<LevelManager>("LevelManager");
        levels.Worlds.Add(new World { Name = "Earth" });
        // "SurvivalRecord_Desert" is the key Register passes for Survival1, so the menu reads the
        // record that scene saves.
        levels.SurvivalLevels.Add(new SurvivalLevel { MenuTextName = "Survival_Desert", SceneName = "Survival1", RecordHashId = "SurvivalRecord_Desert", SurvivalColor = new Color(1, 0.5f, 0), Icon = new Sprite("Desert") });
        // The winter level names Level2 as its unlock requirement; the desert level names none.
        levels.SurvivalLevels.Add(new SurvivalLevel { MenuTextName = "Survival_Winter", RequaredLevelForUnlock = "Level2", SceneName = "Survival2", RecordHashId = "SurvivalRecord_Winter", SurvivalColor = new Color(0, 1, 1), Icon = new Sprite("Winter") });

        SurvivalLevelsPanel panel = Add<SurvivalLevelsPanel>("SurvivalLevels");
        panel.WorldTextName = Txt("WorldName", panel, "Earth");
        panel.ScrollView = Add<RectTransform>("LevelList", panel);
        // The level button is an inactive template under LevelList, with "-" as its record text.
        LevelSurvivalButton button = Add<LevelSurvivalButton>("LevelButton", panel.ScrollView, default, false);
        button.LevelText = Txt("LevelText", button);
        button.Icon = Add<Image>("LevelIcon", button);
        button.RecordText = Txt("RecordText", button, "-");
        panel.ButtonReference = button;
        panel.ScrollBar = Add<Scrollbar>("LevelScroll", panel);

        // The Photon lobby allows at most 4 players per room.
        Add<PhotonMainMenu>("Lobby").PhotonBase_MaxPlayers = 4;
        Add<VerionLabel>("Version").gameObject.AddComponent<Text>();
        Add<Leaderboards>("Leaderboards");
        Rotate logo = Add<Rotate>("Logo");
        // The logo turns about the y axis at speed 90.
        logo.RotateAngle = new Vector3(0, 1, 0);
        logo.RotateSpeed = 90;
        // Play: the next level in build order (Level1).
        Add<GameButtonEvents>("GameButtonEvents");
    }

    // The deathmatch: the own tank comes from Multiplayer; chat and scoreboard.
    static void Deathmatch()
    {
        Game();
        // "NetTank" is the resource name Assets gives the Tank1 copy that carries a PhotonView.
        Add<Multiplayer>("Multiplayer").TankPrefabName = "NetTank";
        SpawnPoints();
        ShopData();

        ChatBehaviour chat = Add<ChatBehaviour>("Chat");
        // The chat's PhotonView has view ID 1.
        chat.gameObject.AddComponent<PhotonView>().viewID = 1;
        // The chat window starts inactive. Its content, input and scrollbar are therefore skipped
        // by Active and Find until it is shown.
        RectTransform window = Add<RectTransform>("ChatWindow", chat, default, false);
        chat.ChatParts = new List<RectTransform> { window };
        chat.Content = Add<RectTransform>("ChatContent", window);
        chat.MessageReference = Add<ChatMessage>("ChatMessage", chat.Content, default, false);
        chat.MessageReference.TextField = chat.MessageReference.gameObject.AddComponent<Text>();
        chat.Input = Add<InputField>("ChatInput", window);
        chat.ScrollBar = Add<Scrollbar>("ChatScroll", window);
        TweenAlpha_StandartGUI tween = Add<TweenAlpha_StandartGUI>("ChatHighlight", chat, default, false);
        tween.Group = tween.gameObject.AddComponent<CanvasGroup>();
        tween.gameObject.AddComponent<Text>().text = "New message";
        chat.Hightlight = tween.gameObject;

        ScoreUiBehaviour score = Add<ScoreUiBehaviour>("Score");
        // The chained assignment stores the score panel in _scorePanel and also keeps it locally
        // as the parent for the fields below. The panel starts inactive.
        GameObject panel = score._scorePanel = Go("ScorePanel", score, default, false);
        score._gameTitle = Txt("GameTitle", panel);
        score._playerCountLabel = Txt("PlayerCount", panel);
        score._gameTimeField = Txt("GameTime", panel);
        score._serverName = Txt("ServerName", panel);
        score._table = Go("ScoreTable", panel);
        // The row template sits beside the table: the table's children are exactly its rows.
        ScoreUiTableElement row = Add<ScoreUiTableElement>("ScoreRow", panel, default, false);
        row.currentPlayerColor = Color.yellow;
        row.otherPlayersColor = Color.white;
        row.rowBackground = Add<Image>("RowBackground", row);
        row.nicknameTextField = Txt("Nick", row);
        row.fragScoreTextField = Txt("Frags", row);
        row.deathScoreTextField = Txt("Deaths", row);
        score._firstTableElement = row.gameObject;
        // The right table and right part are active children of the inactive panel, so they become
        // findable only when the panel is activated.
        score._rightTable = Go("RightTable", panel);
        score._rightPart = Go("RightPart", panel);
    }
}
