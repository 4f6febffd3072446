// Statistics, lobby, deathmatch, chat and scoreboard, with remote players standing in
// for the other clients.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test reaches a room through the menu, then adds remote players whose messages it injects
/// with RPCFrom on a chosen view. It checks what the own client sends in
/// PhotonNetwork.SentToOthers, and checks the results in custom properties, PlayerPrefs and UI
/// texts. The game advances only through Run commands, so frame counts decide when connection,
/// loading, respawn and UI updates are observed. The room and PlayerPrefs from one test are not
/// cleared by the helpers themselves.
/// </summary>
public class OnlineTests : SceneTest
{
    [Fact]
    public void StatisticsCountKillsAndDeathsAcrossRuns()
    {
        // Our tank falls to Zed's hits, then Zed's view reports AddSelfFrag with our player ID.
        // After both, kills and deaths each stand at 1 in PlayerPrefs.
        TankController own = JoinGame();
        PhotonPlayer zed = PhotonNetwork.AddRemotePlayer("Zed");
        PhotonView zedView = RemoteTank(zed);
        Kill(own, zed, zedView);
        zedView.RPCFrom(zed, "AddSelfFrag", PhotonNetwork.player.ID);
        Assert.Equal(1, PlayerPrefs.GetInt("STAT_Kills"));
        Assert.Equal(1, PlayerPrefs.GetInt("STAT_Deaths"));

        // The reset and disconnect end the run, so the menu's PlayerInfo can only show 1 and 1 if
        // both counts were persisted.
        EngineHost.Reset();
        PhotonNetwork.Disconnect();
        Run("load menu", "frames 1");
        Assert.Equal(1, (int)PlayerInfo.instance.GetLabel("Kills")._value);
        Assert.Equal(1, (int)PlayerInfo.instance.GetLabel("Deaths")._value);
    }

    [Fact]
    public void LobbyConnectsByItselfAndPlayCreatesARoomAndLoadsTheMap()
    {
        // Sixty frames let the menu connect on its own, with no button pressed.
        Run("load menu", "frames 60");
        Assert.True(PhotonNetwork.connected);
        // The server drops the client; the menu connects again.
        PhotonNetwork.Disconnect();
        Run("frames 60");
        Assert.True(PhotonNetwork.connected);

        // Two frames after Play, the room exists with the name GameRoom plus four digits and a
        // default size of 4, MultiplayerMap is loaded, and the message queue runs.
        Run("press Lobby PlayGame", "frames 2");
        Assert.Matches("^GameRoom[0-9]{4}$", PhotonNetwork.room.name);
        Assert.Equal(4, PhotonNetwork.room.maxPlayers);
        Assert.Equal("MultiplayerMap", Application.loadedLevelName);
        Assert.True(PhotonNetwork.isMessageQueueRunning);

        // The room's size is the lobby's setting.
        Run("load menu", "frames 1");
        // Setting the lobby's max players before Play changes the next room's size from 4 to 8.
        Find<PhotonMainMenu>().PhotonBase_MaxPlayers = 8;
        Run("press Lobby PlayGame", "frames 2");
        Assert.Equal(8, PhotonNetwork.room.maxPlayers);
    }

    [Fact]
    public void DeathmatchShellsHitTheOthersTheirHitsKillTheTankAndItRespawns()
    {
        TankController own = JoinGame();
        // The own tank starts exactly at one of the Spawn object's child positions.
        Assert.Contains(Find<Spawn>().transform.Cast<Transform>(), t => t.position == own.transform.position);
        PhotonPlayer zed = PhotonNetwork.AddRemotePlayer("Zed");
        PhotonView zedView = RemoteTank(zed);
        PhotonView ownView = own.photonView;
        // Zed's tank shows Zed's health.
        zed.SetCustomProperties(new Hashtable { { "Player.Health", 3f } });
        Assert.Equal(3f, zedView.GetComponent<TankController>().Lifes);
        // A tap at Zed's tank: the others are told of our shot and of its hit, with us as the killer.
        TapAt(zedView.transform.position);
        Run("frames 40");
        // Our view sends Fire, and Zed's view sends YouHited with the target view first and the
        // shooter second; the incoming hit below uses the same order.
        Assert.Contains(PhotonNetwork.SentToOthers, s => s.viewID == ownView.viewID && s.method == "Fire");
        Assert.Contains(PhotonNetwork.SentToOthers, s => s.viewID == zedView.viewID && s.method == "YouHited" && (int)s.args[0] == zedView.viewID && (int)s.args[1] == ownView.viewID);

        // One hit from Zed shows -1 on the HUD at once, but the health text reads 4/5 only after a
        // frame.
        ownView.RPCFrom(zed, "YouHited", ownView.viewID, zedView.viewID);
        Assert.Contains(Find<bl_HUDText>().Texts, t => t.Text == "-1");
        Run("frames 1");
        Assert.Equal("4/5", TextOf("PlayerHealth"));

        // Kill repeats Zed's hits until our lives reach 0. The death raises our DeathCount and
        // Zed's FragCount to 1. It also announces AddSelfFrag for Zed and OnDeath naming us and
        // then Zed as killer.
        Kill(own, zed, zedView);
        Assert.False(own.IsAlive());
        Assert.Equal(1, PhotonNetwork.player.customProperties["Player.DeathCount"]);
        Assert.Equal(1, zed.customProperties["Player.FragCount"]);
        Assert.Contains(PhotonNetwork.SentToOthers, s => s.method == "AddSelfFrag" && (int)s.args[0] == zed.ID);
        Assert.Contains(PhotonNetwork.SentToOthers, s => s.method == "OnDeath" && (int)s.args[0] == PhotonNetwork.player.ID && (int)s.args[1] == zed.ID);
        // Still dead after 40 frames and alive with 5/5 after 15 more, so respawn comes after more
        // than 40 frames and no later than 55.
        Run("frames 40");
        Assert.False(own.IsAlive());
        Run("frames 15");
        Assert.True(own.IsAlive());
        Assert.Equal("5/5", TextOf("PlayerHealth"));

        // A mortar bomb on Zed's tank tells the others of its hit too.
        own.cannon.bulletType = Cannon.BulletType.MortarBomb;
        own.cannon.bulletPrefab = Find<Shop>().GetUpgradeItem("Mortar").RefabToReplace;
        TapAt(zedView.transform.position);
        Run("frames 100");
        // Two YouHited for Zed's view in all: the straight shell's from before and the bomb's.
        Assert.Equal(2, PhotonNetwork.SentToOthers.Count(s => s.viewID == zedView.viewID && s.method == "YouHited"));

        // Zed's tank died by our shell: its client says so and names us as the killer.
        zedView.RPCFrom(zed, "OnDeath", zed.ID, PhotonNetwork.player.ID);
        // OnDeath from Zed hides the canvas group of the health bar on his tank.
        Assert.False(zedView.GetComponent<TankController>().MultiplayerHealthBar.canvasGroup.gameObject.activeSelf);
        zedView.RPCFrom(zed, "AddSelfFrag", PhotonNetwork.player.ID);
        // The counter reads 1 after Zed's AddSelfFrag names our player ID.
        Assert.Equal("1", TextOf("EnemyCounter"));

        // The next match starts the own counts at 0.
        Run("load menu", "frames 1", "press Lobby PlayGame", "frames 3");
        // Through the menu into a new room, DeathCount reads 0 although the last match left it at
        // 1.
        Assert.Equal(0, PhotonNetwork.player.customProperties["Player.DeathCount"]);
    }

    [Fact]
    public void ChatKeepsTheNewestNineAndLightsUpForOthersWhileClosed()
    {
        JoinGame();
        // Own lines start with the player name in red, a colon and a space; the text checks below
        // build on this prefix.
        string me = "<color=red>" + PhotonNetwork.player.name + ":</color> ";
        Run("press Chat ToogleChat");
        // Eleven messages go out, but only nine objects remain, with #1 the newest. So m1 and m2
        // are dropped and m3 sits at #9.
        for (int i = 1; i <= 11; i++)
        {
            Run("press ChatInput set_text m" + i, "press Chat OnInputCompleted");
        }
        // Submitting again after the field was cleared adds no message, since m11 stays at #1.
        Run("press Chat OnInputCompleted", "frames 1");
        Assert.Equal("", Commands.Find("ChatInput").GetComponent<InputField>().text);
        Assert.Equal(9, Object.FindObjectsOfType<ChatMessage>().Length);
        Assert.Equal(me + "m11", TextOf("ChatMessage(Clone)#1"));
        Assert.Equal(me + "m10", TextOf("ChatMessage(Clone)#2"));
        Assert.Equal(me + "m3", TextOf("ChatMessage(Clone)#9"));

        // With the chat closed, a message from another player lights ChatHighlight, and reopening
        // shows it as the newest line.
        Run("press Chat ToogleChat");
        PhotonPlayer zed = PhotonNetwork.AddRemotePlayer("Zed");
        ChatView().RPCFrom(zed, "MessageRPC", "", "hello");
        Assert.True(Commands.Find("ChatHighlight").activeSelf);
        Run("press Chat ToogleChat", "frames 1");
        Assert.Equal("<color=red>Zed:</color> hello", TextOf("ChatMessage(Clone)#1"));
    }

    [Fact]
    public void ChatEscapesRichTextInNamesAndMessages()
    {
        JoinGame();
        PhotonPlayer eve = PhotonNetwork.AddRemotePlayer("<i>Eve");
        ChatView().RPCFrom(eve, "MessageRPC", "", "<b>hi</b>");
        Run("press Chat ToogleChat", "frames 1");
        // A zero-width space follows each < in the name and message, so their tags show as text.
        // The color tag the chat adds itself stays intact.
        Assert.Equal("<color=red><\u200Bi>Eve:</color> <\u200Bb>hi<\u200B/b>", TextOf("ChatMessage(Clone)"));
    }

    [Fact]
    public void ScoreboardTogglesWithSortedRowsPlayerCountAndServer()
    {
        JoinGame();
        PhotonPlayer zed = PhotonNetwork.AddRemotePlayer("Zed");
        // Zed's 2 frags put him at row 1 above our 0, so our row is #2.
        zed.SetCustomProperties(new Hashtable { { "Player.FragCount", 2 }, { "Player.DeathCount", 1 } });
        Run("press Score EnableDisableScorePanel", "frames 2");
        Assert.Equal("Zed", TextOf("Nick#1"));
        Assert.Equal("2", TextOf("Frags#1"));
        Assert.Equal("1", TextOf("Deaths#1"));
        Assert.Equal(PhotonNetwork.player.name, TextOf("Nick#2"));
        Assert.Equal("0", TextOf("Frags#2"));
        ScoreUiTableElement mine = Commands.Find("ScoreRow(Clone)#2").GetComponent<ScoreUiTableElement>();
        // Our row's background uses currentPlayerColor, while our nickname and the other rows'
        // backgrounds use otherPlayersColor.
        Assert.True(mine.rowBackground.color == mine.currentPlayerColor);
        Assert.True(mine.nicknameTextField.color == mine.otherPlayersColor);
        Assert.True(Commands.Find("RowBackground#1").GetComponent<Image>().color == mine.otherPlayersColor);
        // PlayerCount ends in players over room size, 2/4. ServerName ends in the room name minus
        // its first eight characters, GameRoom, leaving the four digits.
        Assert.EndsWith(" 2/4", TextOf("PlayerCount"));
        Assert.EndsWith(" " + PhotonNetwork.room.name.Substring(8), TextOf("ServerName"));

        // A second toggle hides the panel again.
        Run("press Score EnableDisableScorePanel", "frames 1");
        Assert.False(Find<ScoreUiBehaviour>()._scorePanel.activeSelf);
    }

    [Fact]
    public void ScoreboardBreaksFragTiesByNameThenId()
    {
        JoinGame();
        // The twin shares our name. Amy and the twin get 1 frag and Zed 3.
        PhotonPlayer twin = PhotonNetwork.AddRemotePlayer(PhotonNetwork.player.name);
        PhotonNetwork.AddRemotePlayer("Amy").SetCustomProperties(new Hashtable { { "Player.FragCount", 1 } });
        PhotonNetwork.AddRemotePlayer("Zed").SetCustomProperties(new Hashtable { { "Player.FragCount", 3 } });
        twin.SetCustomProperties(new Hashtable { { "Player.FragCount", 1 } });
        // Back to the menu and in again: the own player (ID 1) is now listed after the others.
        Run("load menu", "frames 1", "press Lobby PlayGame", "frames 3");
        // Our own FragCount is set to 1 after rejoining, so Amy, the twin and we tie at 1 below
        // Zed's 3.
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Player.FragCount", 1 } });
        Run("press Score EnableDisableScorePanel", "frames 2");
        // Zed leads on frags. Among the tied rows Amy comes first, and the two rows with the same
        // name follow.
        Assert.Equal(new[] { "Zed", "Amy", twin.name, twin.name }, new[] { 1, 2, 3, 4 }.Select(i => TextOf("Nick#" + i)));
        ScoreUiTableElement third = Commands.Find("ScoreRow(Clone)#3").GetComponent<ScoreUiTableElement>();
        // Of the two rows with the same name, row 3 is ours.
        Assert.True(third.rowBackground.color == third.currentPlayerColor);
        // Four players fill the 4-player room.
        Assert.EndsWith(" 4/4", TextOf("PlayerCount"));
    }

    [Fact]
    public void NewRoomNameAvoidsTheListedRooms()
    {
        Run("load menu", "frames 60");
        // The fixed seed makes Play draw the same digits both times.
        Random.InitState(5);
        Run("press Lobby PlayGame", "frames 2");
        string first = PhotonNetwork.room.name;
        PhotonNetwork.AddRemotePlayer("Ann");
        // Ann stays in the closed first room, which later appears in the room list beside the new
        // one, 2 in all.
        PhotonNetwork.room.isOpen = false;

        // The same random digits come up first again, naming the listed room.
        Run("load menu", "frames 1");
        Random.InitState(5);
        Run("press Lobby PlayGame", "frames 2");
        Assert.Matches("^GameRoom[0-9]{4}$", PhotonNetwork.room.name);
        Assert.NotEqual(first, PhotonNetwork.room.name);
        Assert.Equal(2, PhotonNetwork.GetRoomList().Length);
        Assert.Equal("MultiplayerMap", Application.loadedLevelName);
        // Reseeds from the tick count, so tests run afterwards do not follow seed 5's fixed
        // sequence.
        Random.InitState(System.Environment.TickCount);
    }

    // Menu, connect, Play: the own tank in the deathmatch map.
    private static TankController JoinGame()
    {
        // Sixty frames let the menu connect before Play. Single throws unless exactly one
        // TankController's view is ours.
        Run("load menu", "frames 60", "press Lobby PlayGame", "frames 3");
        return Object.FindObjectsOfType<TankController>().Single(t => t.photonView.isMine);
    }

    private static PhotonView RemoteTank(PhotonPlayer owner)
    {
        // Spawns NetTank owned by the remote player at (5,0,5). One frame passes before its view
        // is returned.
        GameObject tank = PhotonNetwork.InstantiateFor(owner, "NetTank", new Vector3(5, 0, 5), Quaternion.identity);
        Run("frames 1");
        return tank.GetComponent<PhotonView>();
    }

    // The remote's hits until the own tank is destroyed.
    private static void Kill(TankController own, PhotonPlayer killer, PhotonView killerTank)
    {
        // At one life per hit, as the -1 above shows, 5 lives take five calls. The cap of 10 ends
        // the loop if hits stop lowering lives.
        for (int i = 0; i < 10 && own.lifes > 0; i++)
        {
            own.photonView.RPCFrom(killer, "YouHited", own.photonView.viewID, killerTank.viewID);
        }
    }

    private static PhotonView ChatView()
    {
        // Remote MessageRPC calls are injected through the view on the Chat object.
        return Commands.Find("Chat").GetComponent<PhotonView>();
    }
}
