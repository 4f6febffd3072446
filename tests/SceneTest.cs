// Shared fixture: each test starts the game as the start does (the example's scenes and commands),
// with fresh saved data, a fresh engine and a disconnected Photon stand-in.
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        Scenes.Register();
        PhotonNetwork.Disconnect();
        EngineHost.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "tank-game-tests-prefs.txt");
        PlayerPrefs.DeleteAll();
    }

    // Plays typed commands, one a line, as a user of the start does.
    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    protected static string TextOf(string name)
    {
        return Commands.Find(name).GetComponent<Text>().text;
    }

    // What the start prints while the play runs, as its user reads it.
    protected static string Log(System.Action play)
    {
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            play();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return log.ToString();
    }

    // The visible texts, as the show command prints them.
    protected static string Shown()
    {
        return Log(() => Run("show"));
    }

    // Skill points as a player earns them: the bonus tab's ad reward, then back to the perk screen.
    protected static void EarnSkillPoints(int count)
    {
        Run("press ShopInterface OnCallBonusShop");
        for (int i = 0; i < count; i++)
        {
            Run("press Bonus FreeSkills", "press MessageBox OnAccept");
        }
        Run("press ShopInterface OnCallSkillsTab", "frames 1");
    }

    // Taps where a world point is seen: the camera looks down, 20 pixels a world unit.
    protected static void TapAt(Vector3 p)
    {
        Vector3 cam = Camera.main.transform.position;
        Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", 400 + (p.x - cam.x) * 20, 240 + (p.z - cam.z) * 20));
    }

    // Every enemy of the scene takes a killing hit.
    protected static void KillAllEnemies()
    {
        foreach (EnemyAI enemy in Object.FindObjectsOfType<EnemyAI>())
        {
            enemy.AddDamage(10);
        }
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }
}
