/*
 * Connects to Photon and moves the player into the multiplayer map. Update polls the connection
 * and retries ConnectUsingSettings every PhotonBase_reConnectionTime seconds while disconnected
 * and auto-reconnect is on. PlayGame joins a random room; if that fails, it creates a room named
 * "GameRoom" plus four digits. Both the joined and the created callbacks start MoveToGameScene,
 * which waits for PhotonNetwork.room, pauses the message queue and loads LoadMapName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using ExitGames.Client.Photon;

public class PhotonMainMenu : Photon.MonoBehaviour
{
    [Range(0, 8)]
    public int PhotonBase_ServerIdx;

	/// <summary>
	/// Cleared on every frame spent disconnected, so ConnectionCompleted runs once per successful
	/// connection.
	/// </summary>
	bool _parametrsSended;
	float _time;


    [Range(2, 32)]
    public int PhotonBase_MaxPlayers = 16;
    [Range(1, 5)]
    public float PhotonBase_reConnectionTime = 1;
    public string PhotonBase_connectSettings = "1.0";
    public bool PhotonBase_autoReconnect = true;

    public enum CustomProperties
    {
        MAP
    }
    public string LoadMapName = "MultiplayerMap";

    void Start()
    {


    }

    void Update()
    {
        PhotonBase_Autoconnect();
    }

    public void PhotonBase_Autoconnect()
    {
        if (!PhotonNetwork.connected && PhotonBase_autoReconnect)
        {
            _parametrsSended = false;

            if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                // With a reconnection time of 1 at 60 fps, about 60 frames accumulate before a
                // connect attempt, and then the timer restarts from 0.
                _time += Time.deltaTime;
                if (_time > PhotonBase_reConnectionTime)
                {
                    _time = 0;
                    // Exceptions from the connect call are only logged, so Update keeps polling
                    // and retries on the next interval.
                    try
                    {
                        PhotonBase_Connect();
                    }
                    catch (System.Exception ex)
                    {
                        Debug.Log(ex);
                    }
                }

            }
        }
        else
        {
            if (_parametrsSended == false)
            {
                ConnectionCompleted();
                _parametrsSended = true;
            }
        }
        
    }
    public void OnCustomAuthenticationFailed(string debugMessage)
    {
        Debug.LogError("OnCustomAuthenticationFailed: " + debugMessage);
    }

    public void PhotonBase_Connect()
    {
        PhotonNetwork.ConnectUsingSettings(PhotonBase_connectSettings);
	}
    void OnFailedToConnectToPhoton(System.Object parameters)
    {
    }

    void ConnectionCompleted()
    {

    }

    bool CanStartPlay()
    {
        if (PhotonNetwork.connected == false)
        {
            Debug.Log("Not connected");
            return false;
        }

        return true;
    }

    public void PlayGame()
    {
        Debug.Log("Player Game");
        if (!CanStartPlay())
        {
            return;
        }

        Debug.Log("OK");
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Invoked by Photon by name when JoinRandomRoom finds no room; it falls back to creating a new
    /// one.
    /// </summary>
    public void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed");
        CreateCustomRoom();
    }

    void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
        StartCoroutine(WaitForMapName());
    }

    private string GetUniqueRoomId()
    {
        string strRandom = string.Empty;
        bool uniqueRomm = false;

        while (uniqueRomm == false)
        {
            // Integer Random.Range excludes its maximum, so each digit is 0 to 8, for example
            // "4071". The loop repeats until no room in this client's list has that name.
            strRandom = Random.Range(0, 9) + string.Empty + Random.Range(0, 9) + string.Empty + Random.Range(0, 9) + string.Empty + Random.Range(0, 9);
            RoomInfo[] lst = PhotonNetwork.GetRoomList();
            bool isFind = false;

            foreach (RoomInfo info in lst)
            {
                if (info.name == "GameRoom" + strRandom)
                {
                    isFind = true;
                    break;
                }
            }

            if (isFind == false)
            {
                uniqueRomm = true;
            }
        }
        
        return strRandom;
    }
  
    private void CreateCustomRoom(bool visible = true)
    {
        string RndName = "GameRoom" + GetUniqueRoomId();
        Debug.Log("Create new room: " + RndName);

        // cleanupCacheOnLeave removes a leaving player's cached events and objects; maxPlayers
        // comes from the inspector value (2 to 32).
        RoomOptions roomOptions = new RoomOptions() { isVisible = visible, cleanupCacheOnLeave = true, isOpen = true, maxPlayers = PhotonBase_MaxPlayers };
        PhotonNetwork.CreateRoom(RndName, roomOptions, null);

    }
    void OnCreatedRoom()
    {
        Debug.Log("OnCreateRoom");        

        StartCoroutine(MoveToGameScene(LoadMapName));
    }

    IEnumerator WaitForMapName()
    {
        StartCoroutine(MoveToGameScene(LoadMapName));
        yield break;
    }

    IEnumerator MoveToGameScene(string level)
    {
        Debug.Log("MoveToGameScene: " + level);
        // Yields once per frame until Photon reports the room, so the scene load starts only after
        // the room exists.
        while (PhotonNetwork.room == null)
        {
            yield return 0;
        }
        // Pausing the message queue stops incoming network messages from being dispatched while
        // the level loads.
        PhotonNetwork.isMessageQueueRunning = false;
        OnLoadScene(level);
    }

    void OnLoadScene(string level)
    {
        Application.LoadLevel(level);
    }
}
