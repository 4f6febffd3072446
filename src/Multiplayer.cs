using UnityEngine;

/// <summary>
/// Its presence makes a scene a deathmatch. On start it turns the network messages back on
/// (PhotonMainMenu paused them for the load) and brings in the local player's tank, the
/// Resources prefab TankPrefabName, at a random spawn point.
/// </summary>
public class Multiplayer : MonoBehaviour
{
    public static bool IsMultiplayerGame;
    public string TankPrefabName = "Tank";

    void Awake()
    {
        IsMultiplayerGame = true;
    }

    void Start()
    {
        PhotonNetwork.isMessageQueueRunning = true;
        Transform spawn = FindObjectOfType<Spawn>().GetRandomSpawn();
        PhotonNetwork.Instantiate(TankPrefabName, spawn.position, spawn.rotation, 0);
    }

    void OnDestroy()
    {
        IsMultiplayerGame = false;
    }
}

namespace DeathMatch
{
}
