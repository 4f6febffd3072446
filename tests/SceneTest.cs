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

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }
}
