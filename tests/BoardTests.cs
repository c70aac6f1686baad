/*
 * Drives the LM_Game scene through host commands and checks seating, turn order, timers, leavers
 * and the blocked alert in local, computer and online games. Each test gets a fresh world from
 * GameTest, sets its preferences (and, online, a room line) before the scene command, then reads
 * the result from named objects under Canvas and from LM_Global's turn flags. A room line starts
 * with the local player's server id, then one id:name:number entry per opponent; seats and the
 * first turn follow those ids compared as strings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class BoardTests : GameTest
{
    /// <summary>
    /// Seat colours in turn order: the local theory pairs index i here with field i of its expected
    /// names, and the turn tests see Blue, Red, Green and Yellow follow one another.
    /// </summary>
    static readonly string[] colors = { "Blue", "Red", "Green", "Yellow" };
    /// <summary>
    /// Local id 7 with opponents 3, 9 and 12: sorted as strings they run 12, 3, 7, 9, and read
    /// round from 7 they fill Blue, Red, Green and Yellow with the local player, Cara, Dan and Bob.
    /// </summary>
    const string Room4 = "7 3:Bob:167 9:Cara:12 12:Dan:1";

    /// <summary>
    /// Checks the four flags in a fixed order and names the first one set, so two set flags report
    /// the earlier colour and none set gives none.
    /// </summary>
    static string Turn() => LM_Global.isBlueTurn ? "Blue" : LM_Global.isRedTurn ? "Red" : LM_Global.isGreenTurn ? "Green" : LM_Global.isYellowTurn ? "Yellow" : "none";

    /// <summary>
    /// The scene command comes last so that LM_Game loads with the online preferences and the room
    /// already in place; by default the pair is Blue-Green with the local player on Blue.
    /// </summary>
    static void Online(int players, string room, string colorSet = "Blue-Green", string user = "Blue")
    {
        Run("pref NumberOfLocalPlayers " + players, "pref IsComputerGame 1", "pref IsOnlineMultiplayer 1", "pref UserControlled " + user,
            "pref LM_TwoPlayers_ColorSet " + colorSet, "room " + room, "scene LM_Game");
    }

    /// <summary>
    /// Each expected string lists the Blue, Red, Green and Yellow seats split on the bar; a dash
    /// means that seat's pieces and turn button are hidden and its name is not checked. With three
    /// players and LM_ThreePlayers_One on Yellow, Blue is the empty seat and Yellow is Player 1.
    /// </summary>
    [Theory]
    [InlineData("2", "Two2Name Ben", "Player 1|-|Ben|-")]
    [InlineData("2", "LM_TwoPlayers_ColorSet Red-Yellow", "-|Player 1|-|Player 2")]
    [InlineData("3", "LM_ThreePlayers_One Yellow Piece", "-|Player 2|Player 3|Player 1")]
    [InlineData("4", "Four2Name Ann", "Player 1|Ann|Player 3|Player 4")]
    public void LocalGameSeatsItsPlayers(string players, string pref, string names)
    {
        Run("pref NumberOfLocalPlayers " + players, "pref " + pref, "scene LM_Game");
        string[] expected = names.Split('|');
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(expected[i] != "-", Find("Canvas/Pieces/" + colors[i] + " Pieces").gameObject.activeSelf);
            Assert.Equal(expected[i] != "-", Find("Canvas/Turn/" + colors[i] + " Turn").gameObject.activeSelf);
            if (expected[i] != "-") Assert.Equal(expected[i], TextOf("Canvas/Board/" + colors[i] + " Place/Player Name"));
        }
        // In every case here the plain Turn panel shows while the online and computer panels stay
        // hidden.
        Assert.True(Find("Canvas/Turn").gameObject.activeSelf);
        Assert.False(Find("Canvas/Online Turn").gameObject.activeSelf);
        Assert.False(Find("Canvas/2 Player Computer Turn").gameObject.activeSelf);
    }

    [Fact]
    public void ComputerGameNamesYouAndComputerAndMovesTheBoardDownOnWideScreens()
    {
        // The screen size is set before the scene command so that loading sees it; at 1024 by 768
        // the board is expected at y 120, with Bottom Back shown and Back hidden.
        Screen.width = 1024;
        Screen.height = 768;
        Run("pref NumberOfLocalPlayers 2", "pref IsComputerGame 1", "pref UserControlled Green", "scene LM_Game");
        Assert.Equal("You", TextOf("Canvas/Board/Green Place/Player Name"));
        Assert.Equal("Computer", TextOf("Canvas/Board/Blue Place/Player Name"));
        Assert.Equal("Computer", TextOf("Canvas/2 Player Computer Turn/BG/Computer"));
        Assert.Equal("Green Piece", SpriteOf("Canvas/2 Player Computer Turn/BG/Your Piece").name);
        Assert.Equal("Blue Piece", SpriteOf("Canvas/2 Player Computer Turn/BG/Computer Piece").name);
        Assert.Equal(120, Find("Canvas/Board").GetComponent<RectTransform>().anchoredPosition.y);
        Assert.False(Find("Canvas/Back").gameObject.activeSelf);
        Assert.True(Find("Canvas/Bottom Back").gameObject.activeSelf);
    }

    [Fact]
    public void OnlineTwoPlayerSeatsShowBothPlayers()
    {
        Run("fbuser 1001 Alice alice@example.com", "tap FB Login");
        Online(2, "7 3:Bob:167");
        const string bg = "Canvas/2 Player Online Turn/BG/";
        Assert.Equal("Alice", TextOf(bg + "You"));
        Assert.Equal("Bob", TextOf(bg + "Computer"));
        Assert.Equal("Pakistan", TextOf(bg + "Your Country"));
        Assert.Equal("Oman", TextOf(bg + "Computer Country"));
        Assert.Equal(128, SpriteOf(bg + "Your DP").texture.width);
        Assert.Equal("Bob dp", SpriteOf(bg + "Computer DP").name);
        Assert.Equal("Oman", SpriteOf(bg + "Computer Flag").name);
        // Bob's server id is carried by the pieces of his seat, and Green moves first because "3"
        // sorts before "7".
        Assert.Equal("3", Find("Canvas/Pieces/Green Pieces").GetChild(0).GetComponent<PieceScript>().userServerID);
        Assert.Equal("Green", Turn());
    }

    [Fact]
    public void OnlineFourPlayerSeatsFollowTheIdsSortedAsStrings()
    {
        Online(4, Room4);
        Assert.Equal("Cara", TextOf("Canvas/Board/Red Place/Player Name"));
        Assert.Equal("Dan", TextOf("Canvas/Board/Green Place/Player Name"));
        Assert.Equal("Bob", TextOf("Canvas/Board/Yellow Place/Player Name"));
        Assert.Equal("Oman", TextOf("Canvas/Online Turn/Yellow Turn/Country"));
        Assert.Equal("Aruba", SpriteOf("Canvas/Online Turn/Red Turn/Flag").name);
        Assert.Equal("Dan dp", SpriteOf("Canvas/Online Turn/Green Turn/DP").name);
        Assert.Equal("12", Find("Canvas/Pieces/Green Pieces").GetChild(3).GetComponent<PieceScript>().userServerID);
        // Only the local seat, Blue, is expected to show its message object; Cara's Red seat keeps
        // it hidden.
        Assert.False(Find("Canvas/Online Turn/Red Turn/message").gameObject.activeSelf);
        Assert.True(Find("Canvas/Online Turn/Blue Turn/message").gameObject.activeSelf);
        // "12" sorts before "3": Dan plays first.
        Assert.Equal("Green", Turn());
    }

    [Fact]
    public void OnlineFourPlayerFirstTurnIsMineWhenTwoOpponentsJoinedAndMyIdIsSmallest()
    {
        // Only two opponents are in this four-player room; local id "1" sorts before "3" and "9",
        // so the first turn is Blue's.
        Online(4, "1 3:Bob:167 9:Cara:12");
        Assert.Equal("Blue", Turn());
    }

    /// <summary>
    /// Each row gives the colour pair, the local colour, the room and the expected first seat: with
    /// ids 3 and 7 the local seat starts when it holds "3", otherwise the opponent on the pair's
    /// other colour does.
    /// </summary>
    [Theory]
    [InlineData("Blue-Green", "Blue", "3 7:Bob:1", "Blue")]
    [InlineData("Blue-Green", "Blue", "7 3:Bob:1", "Green")]
    [InlineData("Red-Yellow", "Red", "3 7:Bob:1", "Red")]
    [InlineData("Red-Yellow", "Red", "7 3:Bob:1", "Yellow")]
    public void OnlineTwoPlayerFirstTurnGoesToTheSmallestId(string colorSet, string user, string room, string first)
    {
        Online(2, room, colorSet, user);
        Assert.Equal(first, Turn());
    }

    [Fact]
    public void TurnsGoInOrderShowingOnlyTheCurrentSeat()
    {
        Run("pref NumberOfLocalPlayers 4", "scene LM_Game");
        Assert.Equal("Blue", Turn());
        // Two taps, each followed by a quarter second wait, move the turn from Blue through Red to
        // Green.
        Run("tap Blue Turn", "wait 0.25", "tap Red Turn", "wait 0.25");
        Assert.Equal("Green", Turn());
        // Only the current seat may be tapped and shows its arrow and dice, and only its board
        // place is drawn with alpha under 1.
        foreach (string color in colors)
        {
            Transform seat = Find("Canvas/Turn/" + color + " Turn");
            Assert.Equal(color == "Green", seat.GetComponent<Button>().interactable);
            Assert.Equal(color == "Green", seat.Find("arrow").gameObject.activeSelf);
            Assert.Equal(color == "Green", seat.Find("dice").gameObject.activeSelf);
            Assert.Equal(color == "Green", Find("Canvas/Board/" + color + " Place").GetComponent<Image>().color.a < 1);
        }
    }

    [Fact]
    public void TurnOrderSkipsInactiveFinishedAndQuitColours()
    {
        // With three players and LM_ThreePlayers_Two on Yellow, one tap on Blue passes the turn
        // straight to Green.
        Run("pref NumberOfLocalPlayers 3", "pref LM_ThreePlayers_Two Yellow Piece", "scene LM_Game", "tap Blue Turn");
        Assert.Equal("Green", Turn());

        Run("pref NumberOfLocalPlayers 4", "scene LM_Game");
        // With every green piece set to place 70, the turn passes from Red over Green to Yellow.
        foreach (PieceScript piece in LM_Global.allPieces.Select(p => p.GetComponent<PieceScript>()).Where(p => p.isGreenPiece)) piece.currentlyPlacedID = 70;
        Run("tap Blue Turn", "tap Red Turn");
        Assert.Equal("Yellow", Turn());

        Online(4, Room4);
        // Cara, id 9 on Red, leaves; after the 2.5 second wait a tap on Blue gives the turn to
        // Green, passing over her seat.
        Run("left 9", "wait 2.5", "tap Blue Turn");
        Assert.Equal("Green", Turn());
    }

    [Fact]
    public void ComputerSeatRollsAfterOneSecond()
    {
        // Green is the computer here: 0.8 s after Blue's tap it still holds the turn, and by 1.1 s
        // it has rolled and handed the turn back, so its delay lies between those two times.
        Run("pref NumberOfLocalPlayers 2", "pref IsComputerGame 1", "pref UserControlled Blue", "scene LM_Game", "tap Blue Turn", "wait 0.8");
        Assert.Equal("Green", Turn());
        Run("wait 0.3");
        Assert.Equal("Blue", Turn());
        Assert.Contains("computer rolled", output.ToString());
    }

    [Fact]
    public void MyOnlineTimerTurnsRedAtFiveSecondsAndKicksMeAtZero()
    {
        // Local id 3 sorts before Bob's 7, so the local timer is the one running.
        Online(2, "3 7:Bob:1");
        Image timer = Find("Canvas/2 Player Online Turn/BG/Timer On Your DP").GetComponent<Image>();
        // The three waits bracket the changes: still green at 9.6 s, red by 10.2 s, back on the
        // Start scene by 15.2 s.
        Run("wait 9.6");
        Assert.Equal(Color.green, timer.color);
        Run("wait 0.6");
        Assert.Equal(Color.red, timer.color);
        Run("wait 5");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        // Timing out sends a LeaveRoom message with the local id and empties the opponent list.
        Assert.Equal("{\"action\":\"LeaveRoom\",\"id\":\"3\"}", GameServer.messages.Last());
        Assert.Empty(GlobalUtility.Instance.opponents);
    }

    [Fact]
    public void OpponentTimerOnlyCountsDownAndNothingKicksOnceTheGameIsOver()
    {
        // Bob's 3 goes first here, so only his timer runs and the local one stays hidden.
        Online(2, "7 3:Bob:1");
        Run("wait 0.5");
        Assert.True(Find("Canvas/2 Player Online Turn/BG/Timer On Computer DP").GetComponent<Image>().fillAmount < 1);
        Assert.False(Find("Canvas/2 Player Online Turn/BG/Timer On Your DP").gameObject.activeSelf);
        // Bob leaving ends the two-player game, as the next test shows, and twenty more seconds
        // bring no kick back to Start.
        Run("left 3", "wait 20");
        Assert.Equal("LM_Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BlockedUserGetsTheAlertOnceAndItsButtonQuits()
    {
        // A second after the block command exactly one logged line starts with ALERT BLOCKED, so
        // the alert is raised once, not on every frame; the stub keeps it open until press, whose
        // callback is expected to quit.
        Run("pref NumberOfLocalPlayers 4", "scene LM_Game", "block", "wait 1");
        Assert.True(NPBinding.UI.IsAlertOpen);
        Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("ALERT BLOCKED"));
        Run("press");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void TwoPlayerGameIsWonWhenTheOpponentLeaves()
    {
        Online(2, "7 3:Bob:1");
        // Bob leaves the two-player room; the winner panel names the local seat by its colour,
        // Blue.
        Run("left 3");
        Assert.True(LM_Global.isGameOver);
        Assert.Equal("Blue", TextOf("Canvas/Game Complete/Winner 1/Name"));
        Assert.Equal("Blue Piece", SpriteOf("Canvas/Game Complete/Winner 1/Piece").name);
    }

    [Fact]
    public void FourPlayerLeaversAreMarkedQuitAndWithThreeGoneIWin()
    {
        Online(4, Room4);
        // One of Bob's Yellow pieces is moved to place 30 and off its start, so his leaving can be
        // seen to reset it: place 0, its starting position and zero x scale.
        Transform piece = Find("Canvas/Pieces/Yellow Pieces").GetChild(0);
        piece.GetComponent<PieceScript>().currentlyPlacedID = 30;
        piece.localPosition = new Vector3(500, 500, 0);
        Run("wait 1", "left 3");
        Assert.True(Find("Canvas/Board/Yellow Place/Quit").gameObject.activeSelf);
        Assert.Equal(0, piece.GetComponent<PieceScript>().currentlyPlacedID);
        Assert.Equal(piece.GetComponent<PieceScript>().startingPos, piece.localPosition);
        Assert.Equal(0, piece.localScale.x);
        // The leaver's picture and flag sprites are cleared on the online turn panel.
        Assert.Null(SpriteOf("Canvas/Online Turn/Yellow Turn/DP"));
        Assert.Null(SpriteOf("Canvas/Online Turn/Yellow Turn/Flag"));
        // Bob left while it was his turn: it passes on to me.
        Assert.Equal("Blue", Turn());

        // With Cara and Dan gone too only the local player remains: Blue is the single winner and
        // slots 2 to 4 stay hidden.
        Run("left 9", "left 12");
        Assert.Equal("Blue", TextOf("Canvas/Game Complete/Winner 1/Name"));
        for (int i = 2; i <= 4; i++) Assert.False(Find("Canvas/Game Complete/Winner " + i).gameObject.activeSelf);
    }

    [Fact]
    public void FindColorByIdNamesTheSeatOfAServerId()
    {
        Online(4, Room4);
        LM_TurnManager turnManager = LM_Global.GetGameController().GetComponent<LM_TurnManager>();
        // A server id of Room4 maps to its seat colour, and an id not in the room gives an empty
        // string.
        Assert.Equal("Red", turnManager.FindColorByID("9"));
        Assert.Equal("", turnManager.FindColorByID("404"));
    }
}
