/*
 * Keeps the player's chosen tank id in ObscuredPrefs and swaps the player's tank object for that
 * tank's prefab. On Start, a coroutine waits for a TankController to exist and then equips it,
 * unless a Multiplayer object is present. Assigning DefaultTank saves the id and re-equips at
 * once. The id is resolved to a tank through the scene's Shop, so a Shop must exist whenever the
 * tank is read or equipped.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class PlayerEquipment : MonoBehaviour
{
    /// <summary>
    /// Falls back to the Id of the first entry in Shop.Tanks when nothing has been saved yet.
    /// </summary>
    public string DefaultTank
    {
        get
        {
            if (ObscuredPrefs.HasKey("PlayerTank"))
            {
                return ObscuredPrefs.GetString("PlayerTank");
            }
            else
            {
                return FindObjectOfType<Shop>().Tanks.First().Id;
            }
        }
        set
        {
            ObscuredPrefs.SetString("PlayerTank", value);
            EquipPlayer();
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        StartCoroutine(EquipRoute());
    }

    /// <summary>
    /// Checks once, every frame, until a player tank appears. This waits for tanks that are spawned
    /// after Start, then equips exactly once.
    /// </summary>
    IEnumerator EquipRoute()
    {
        TankController player = null;
        Multiplayer multiplayer = FindObjectOfType<Multiplayer>();
        if (multiplayer != null)
        {
            Debug.Log("Multiplayer return equipment");
            yield break;
        }
        while (player == null)
        {
            player = GetPlayer();
            yield return false;
        }
        EquipPlayer(player);
    }

    TankController GetPlayer()
    {
        TankController player = null;
       // In multiplayer the last tank whose photonView.isMine is true is chosen, because the loop
       // does not stop at the first match; otherwise the first tank found is taken.
       TankController[] playerTanks = FindObjectsOfType<TankController>();
        if (playerTanks == null)
        {
            return player;
        }
        Multiplayer multiplayer = FindObjectOfType<Multiplayer>();
        if (multiplayer != null)
        {
            foreach (TankController tank in playerTanks)
            {
                if (tank.photonView.isMine)
                {
                    player = tank;
                }
            }
        }
        else
        {
            player = playerTanks.FirstOrDefault();
        }
        return player;
    }

    /// <summary>
    /// Works only in the editor; deleting the key makes DefaultTank fall back to the shop's first
    /// tank.
    /// </summary>
    public void DestroyPlayerQuipments()
    {
        if (!Application.isEditor)
        {
            return;
        }
        ObscuredPrefs.DeleteKey("PlayerTank");
    }

	/// <summary>
	/// Spawns the selected tank's prefab at the current player's position and rotation, then
	/// destroys the old player object. It throws when no player exists or when the saved id matches
	/// no entry in Shop.Tanks.
	/// </summary>
	public void EquipPlayer(TankController player = null)
	{

        player = GetPlayer();
        if (player == null)
        {
            throw new System.NullReferenceException("Player is null");
        }
		ShopItemTank playerTank = GetPlayerMainTank();
        if (playerTank == null)
        {
            throw new System.NullReferenceException("tank is null " + DefaultTank);
        }
          Instantiate(playerTank.Prefab.gameObject, player.transform.position, player.transform.rotation);
          Destroy(player.gameObject);
        
	}

    /// <summary>
    /// Returns null when DefaultTank matches no tank Id.
    /// </summary>
    public ShopItemTank GetPlayerMainTank()
    {
        Shop shop = FindObjectOfType<Shop>();
        return shop.GetItemTank(DefaultTank);
    }

}
