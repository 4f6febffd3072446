// Stand-in for Photon PUN (in-process server): players and their custom properties (the ExitGames
// Hashtable), rooms and room options.
// Not Photon's code; written from the game's callers.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Custom properties; reading a missing key gives null.</summary>
    public class Hashtable : System.Collections.Hashtable
    {
    }
}

public class PhotonPlayer
{
    public readonly int ID;
    public readonly bool isLocal;
    public string name;

    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        this.isLocal = isLocal;
        ID = id;
        this.name = name;
        customProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public ExitGames.Client.Photon.Hashtable customProperties { get; private set; }

    /// <summary>Merges the keys into customProperties; a null value removes its key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        object[] keys = new object[propertiesToSet.Count];
        propertiesToSet.Keys.CopyTo(keys, 0);
        foreach (object key in keys)
        {
            object value = propertiesToSet[key];
            if (value == null)
            {
                customProperties.Remove(key);
            }
            else
            {
                customProperties[key] = value;
            }
        }
    }

    /// <summary>A player of the current room (or the local player outside a room).</summary>
    public static PhotonPlayer Find(int ID)
    {
        return PhotonNetwork.FindPlayer(ID);
    }

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    internal RoomInfo(string name, RoomOptions options)
    {
        this.name = name;
        maxPlayers = options.maxPlayers;
        isOpen = options.isOpen;
        isVisible = options.isVisible;
    }

    public string name { get; private set; }

    public int maxPlayers { get; set; }

    public bool isOpen { get; set; }

    public bool isVisible { get; set; }

    public int playerCount
    {
        get { return players.Count; }
    }
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name, options)
    {
    }
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public int maxPlayers;
    public bool cleanupCacheOnLeave = true;
}

public class TypedLobby
{
}
