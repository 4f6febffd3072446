// Shared fixture: each test starts the game as the start does (the example's scenes and commands),
// with fresh saved data, a fresh engine and a disconnected Photon stand-in.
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

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }
}
