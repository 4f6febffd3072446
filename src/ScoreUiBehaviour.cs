/*
 * Draws the multiplayer scoreboard. While the score panel is active, each frame refreshes the
 * player count, title and server name, and rebuilds one column with a row per Photon player,
 * sorted by frag count. Rows are clones of _firstTableElement, added or removed until the column's
 * child count matches the player count. Each row's ScoreUiTableElement then gets its player. In
 * the editor and the Windows player, the panel shows only while Tab is held.
 */
using DeathMatch;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUiBehaviour : MonoBehaviour
{
    // reference to the UI-stuf
    public GameObject _scorePanel;

    public GameObject _table;

    public GameObject _rightTable;

    public GameObject _rightPart;

    public GameObject _firstTableElement;

    #region Game Info
    public Text _gameTitle;
    public Text _playerCountLabel;
    public Text _gameTimeField;
    public Text _serverName;

    [SerializeField, Header("Settings for Team Squad:")]
    private GameObject _teamSquadPanel;

    [SerializeField]
    private Text _team1Score;

    [SerializeField]
    private Text _team2Score;

    [SerializeField]
    private RectTransform _team1IconPlayerTemplate;

    [SerializeField]
    private RectTransform _team2IconPlayerTemplate;

    [SerializeField]
    private Color _playerColorIcon = Color.blue;

    [SerializeField]
    private Color _oppositeColorIcon = Color.red;

    [SerializeField]
    private Color _disabledColorIcon = Color.gray;

    private List<PhotonPlayer> _playerTeammates;
    private List<PhotonPlayer> _oppositeTeammates;
    private List<GameObject> _playerIcons = new List<GameObject>();
    private List<GameObject> _oppositeIcons = new List<GameObject>();


    /// <summary>
    /// An empty string means the label has not been built yet; it is built once from the current
    /// room and then reused.
    /// </summary>
    private string _roomName = string.Empty;
    private string RoomName
    {
        get
        {    
            if (_roomName == string.Empty)
            {               
                // Strips the prefix from the room name, so "GameRoom4071" shows as "4071".
                _roomName = "<color=white>" + ScriptLocalization.Get("Server") + ":</color> " + PhotonNetwork.room.name.Replace("GameRoom", string.Empty); 
            }
            return _roomName;
        }
    }
    #endregion

    private void Start()
    {
        Multiplayer multiplayer = FindObjectOfType<Multiplayer>();

        // Without a Multiplayer component in the scene, the scoreboard disables its own GameObject
        // and Update never runs.
        if (multiplayer == null)
        {
            gameObject.SetActive(false);
            return;
        }

        StateScorePanel(false);
        _rightPart.SetActive(false);
    }

    public void EnableDisableScorePanel()
    {
        _scorePanel.SetActive(!_scorePanel.GetActive());//auto appearing scoreboard
    }

    public void StateScorePanel(bool state)
    {
        _scorePanel.SetActive(state);//auto appearing scoreboard
    }
   
    private void Update()
    {
        if (_scorePanel.GetActive())
        {
            PhotonPlayer[] players = PhotonNetwork.playerList;
  
            _playerCountLabel.text = "<color=white>" + ScriptLocalization.Get("Players") + ":</color> " + players.Length + "/" + PhotonNetwork.room.maxPlayers;
      
            _gameTitle.text = "Death Match";
            UpdateSingleColoumnTable();

            _serverName.text = RoomName;
        }

        // This runs after the refresh above, so a panel opened by Tab is filled on the next frame;
        // releasing Tab hides it again.
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            //auto appearing scoreboard
            _scorePanel.SetActive(Input.GetKey(KeyCode.Tab));
        }
    }

    private void UpdateSingleColoumnTable()
    {
        _rightPart.SetActive(false);

        PhotonPlayer[] players = PhotonNetwork.playerList;

        // sort by the player score
        if (players.Length > 1)
        {
            // Sorts the array returned by playerList in place.
            Array.Sort(players, PlayerTableSort);
        }

        // fill the coloumn with player names
        SetPlayers(_table, players);
    }

    private int GetFragCount(PhotonPlayer player)
    {
        ExitGames.Client.Photon.Hashtable hash = player.customProperties;
        if (hash.ContainsKey("Player.FragCount"))
        {
            return (int)hash["Player.FragCount"];
        }
        return 0;
    }

    /// <summary>
    /// Comparison used by Array.Sort: higher frag count first, then name, then lower ID. For
    /// example, frag counts 5 and 3 give 3 - 5 = -2, so the player with 5 comes first.
    /// </summary>
    private int PlayerTableSort(PhotonPlayer first, PhotonPlayer second)
    {
        int firstValue;
        int secondValue;
        firstValue = GetFragCount(first);
        secondValue = GetFragCount(second);

        //Solve draw states by adding distference to sort result
        int result = secondValue - firstValue;
        if (result == 0)
        {
            result = string.Compare(first.name, second.name);
        }
        if (result == 0)
        {
            // The ID difference breaks any remaining tie, so players with equal names still get a
            // fixed order.
            result = first.ID - second.ID;
        }

        return result;
    }

    private void SetPlayers(GameObject coloumn, PhotonPlayer[] players)
    {
        SetRowCount(coloumn, players.Length);
        int playerIndex = 0;

        foreach (Transform row in coloumn.transform)
        {
            // Relies on SetRowCount having made the child count equal players.Length; children are
            // paired with players in sibling order.
            PhotonPlayer player = players[playerIndex++];
            row.GetComponent<ScoreUiTableElement>().Data = player;
        }
    }

    private void SetRowCount(GameObject coloumn, int count)
    {
        Transform colTransform = coloumn.transform;
        int childrenCount = colTransform.childCount;

        if (childrenCount == count)
        {
            return;
        }
        // Both the difference and childrenCount are fixed before the loop, so each pass adds or
        // removes exactly one row. For example, 3 rows and 5 players add 2 clones.
        int diff = Math.Abs(count-childrenCount);
        for (int i = 0; i < diff; i++)
        {
            if (childrenCount < count)
            {
                // The clone is switched on explicitly, so the template row itself can stay
                // inactive.
                GameObject go = (GameObject)Instantiate(_firstTableElement);
                go.transform.SetParent(colTransform, false);
                go.SetActive(true);
            }
            else if (childrenCount > count)
            {
                int last = colTransform.childCount - 1;
                GameObject go = colTransform.GetChild(last).gameObject;
                // Destroy takes effect only at the end of the frame, so detaching first drops
                // childCount at once. The next pass then picks the new last child, and SetPlayers
                // iterates only the kept rows.
                go.transform.SetParent(null, false);
                Destroy(go);
            }
        }
    }  
}
