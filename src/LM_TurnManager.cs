/*
 * Sets up one match of a four-color board game from saved settings, then runs its turn rotation.
 * Awake picks one of four turn panels under the Canvas and hides the others.
 * SetColorsAccordingToNumberOfPlayers writes the active and user-controlled color flags into
 * LM_Global, fills in the player labels, and for online games gives each seat a server ID and
 * offsets totalTurns so that the lowest sorted ID moves first. NextTurn maps totalTurns % 4 to
 * blue, red, green or yellow, calls ChangeTurn, then counts up, calling itself again to skip seats
 * that cannot play. ChangeTurn enables only the current seat's dice, auto-clicks for computer
 * seats and, online, runs a 0.1 s repeating countdown. SomeOneLeftTheGame and SetMeWinner handle
 * players who leave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;

/// <summary>
/// One instance is expected per game scene, since lookups go through the scene object named
/// "Canvas" and its fixed child names.
/// </summary>
public class LM_TurnManager : MonoBehaviour {

	/// <summary>
	/// In two-player computer games on wider screens, Awake hides this top back button and shows
	/// the bottom one instead.
	/// </summary>
	public GameObject backBtn;
	public GameObject bottomBackBtn;
	/// <summary>
	/// Awake overwrites all four turn fields with children of the chosen turn panel, so any values
	/// assigned in the Inspector are replaced before first use.
	/// </summary>
	public GameObject blueTurnGO;
	public GameObject redTurnGO;
	public GameObject greenTurnGO;
	public GameObject yellowTurnGO;

	/// <summary>
	/// These four sprites are used for the "Your Piece" and "Computer Piece" images in two-player
	/// panels and for the winner piece chosen in SetMeWinner.
	/// </summary>
	public Sprite bluePiece;
	public Sprite redPiece;
	public Sprite greenPiece;
	public Sprite yellowPiece;

	/// <summary>
	/// totalTurns is the turn counter read by NextTurn. The seat is chosen by totalTurns % 4, and
	/// the counter is then incremented, so between turns it holds the index of the next seat to
	/// pick. In online games, setup adds 0 to 3 to it to choose the first mover.
	/// </summary>
	[HideInInspector]
	public int totalTurns;
	/// <summary>
	/// These three values are read from GarvovoPrefs once in Awake and are not reread later.
	/// </summary>
	bool isComputerGame;
	bool isOnlineMultiplayer;
	string userControlledColorName;
	/// <summary>
	/// ChangeTurn sets this image for each online turn, and the two timer methods shrink and
	/// recolor it.
	/// </summary>
	Image currentTurnTimerImage;
	/// <summary>
	/// This is a static countdown in seconds. ChangeTurn resets it to timeToWaitBeforeKick on each
	/// online turn, and each 0.1 s tick subtracts 0.1 from it.
	/// </summary>
	public static float timeRemainingToKick = 0f;
	/// <summary>
	/// This value also sets the per-tick fill step of 1/(15*10) = 1/150. The timer image therefore
	/// empties over 150 ticks of 0.1 s, which is 15 s.
	/// </summary>
	public int timeToWaitBeforeKick = 15;
	/// <summary>
	/// This flag keeps Update from opening the blocked dialog again on every frame while it is
	/// showing.
	/// </summary>
	bool blockedDialogOnScreen = false;

	/// <summary>
	/// Each entry pairs a color name with images whose sprites are cleared when that color's player
	/// leaves. The entry's name must equal the color string, such as "Blue", to match.
	/// </summary>
	public List<ImagesToDeleteOnQuit> imagesToDeleteOnQuit = new List<ImagesToDeleteOnQuit>();

	void Awake () {

		// The flags are stored as ints, and only the value 1 counts as true.
		isComputerGame = GarvovoPrefs.GetInt("IsComputerGame", 0) == 1 ? true : false;
		isOnlineMultiplayer = GarvovoPrefs.GetInt("IsOnlineMultiplayer", 0) == 1 ? true : false;
		userControlledColorName = GarvovoPrefs.GetString("UserControlled");
		
		// If the value was never saved, the game uses the four-player setup.
		int numberOfLocalPlayers = GarvovoPrefs.GetInt("NumberOfLocalPlayers", 4);

		GameObject turnGO = null;

		// Transform.Find also returns inactive children, so all four panels are found whatever
		// their state, but GameObject.Find needs "Canvas" itself to be active.
		GameObject onlineTwoGO = GameObject.Find("Canvas").transform.Find("2 Player Online Turn").gameObject;
		GameObject computerTwoGO = GameObject.Find("Canvas").transform.Find("2 Player Computer Turn").gameObject;
		GameObject onlineMulti = GameObject.Find("Canvas").transform.Find("Online Turn").gameObject;
		GameObject multi = GameObject.Find("Canvas").transform.Find("Turn").gameObject;

		// Panel choice: two players against the computer uses "2 Player Online Turn" when online
		// and "2 Player Computer Turn" otherwise. Two local humans use "Turn". Three or four
		// players use "Online Turn" only in online computer games, and "Turn" otherwise. Every
		// panel not chosen is deactivated.
		if(numberOfLocalPlayers == 2)
		{
			if(isComputerGame)
			{
				// The ratio is height divided by width. For example, 1024x768 gives 1.33, which
				// takes the branch, while 1920x1080 gives 1.78, which does not.
				float aspectRatio = (float)Screen.height / Screen.width;
				if(aspectRatio <= 1.5f)//to move the board down on wider screens (2:3 and wider)
				{
					Transform canvas = GameObject.Find("Canvas").transform;
					GameObject board = canvas.Find("Board").gameObject;
					// Board and Pieces get the same 120-unit shift in anchored y and x reset to 0,
					// so the pieces stay over their places.
					board.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, board.GetComponent<RectTransform>().anchoredPosition.y + 120, 0);
					GameObject pieces = canvas.Find("Pieces").gameObject;
					pieces.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, pieces.GetComponent<RectTransform>().anchoredPosition.y + 120, 0);
					backBtn.SetActive(false);
					bottomBackBtn.SetActive(true);
				}

				if(isOnlineMultiplayer)
				{
					turnGO = onlineTwoGO;

					multi.SetActive(false);
					onlineMulti.SetActive(false);
					computerTwoGO.SetActive(false);
				}
				else
				{
					turnGO = computerTwoGO;

					multi.SetActive(false);
					onlineTwoGO.SetActive(false);
					onlineMulti.SetActive(false);
				}
			}
			else{
				turnGO = multi;
				
				onlineMulti.SetActive(false);
				computerTwoGO.SetActive(false);
				onlineTwoGO.SetActive(false);
			}
		}else
		{
			if(isComputerGame)
			{
				if(isOnlineMultiplayer)
				{
					turnGO = onlineMulti;

					multi.SetActive(false);
					computerTwoGO.SetActive(false);
					onlineTwoGO.SetActive(false);
				}else{
					turnGO = multi;
					
					onlineMulti.SetActive(false);
					computerTwoGO.SetActive(false);
					onlineTwoGO.SetActive(false);
				}
			}else{
				turnGO = multi;
				
				onlineMulti.SetActive(false);
				computerTwoGO.SetActive(false);
				onlineTwoGO.SetActive(false);
			}
		}

		// All later methods use these four children, so every panel must have children named
		// exactly "Blue Turn", "Red Turn", "Green Turn" and "Yellow Turn".
		blueTurnGO = turnGO.transform.Find("Blue Turn").gameObject;
		redTurnGO = turnGO.transform.Find("Red Turn").gameObject;
		greenTurnGO = turnGO.transform.Find("Green Turn").gameObject;
		yellowTurnGO = turnGO.transform.Find("Yellow Turn").gameObject;

		// The calls below must run in this order. Globals are reset and places and pieces
		// collected first. SetColorsAccordingToNumberOfPlayers needs the pieces and turn objects
		// and may change totalTurns. NextTurn then starts the first turn from that value.
		LM_Global.ResetForNewGame();//local var a value wapsi sai sath hi aik bar karna.. :)
		
		LM_Global.FindAllBlankPlacesAndSortAccordingToID();

		LM_Global.GetAllPieces();

		SetColorsAccordingToNumberOfPlayers();
		
		//for diceclickedbycomputer..
		Dice.diceClickedByComputer = false;
		
		// Because of the offset set above, the first seat picked here is the online first mover,
		// or blue when there is no offset.
		NextTurn();

		LM_Global.GetFadingPlaces();

		GlobalUtility.Instance.soundManager.PlayNewGameStart();
	}

	/// <summary>
	/// Writes the per-color active and user-controlled flags to LM_Global and labels each place. It
	/// hides what unused colors own and, online, links seats and pieces to server IDs. It must run
	/// before the first NextTurn, because it can raise totalTurns.
	/// </summary>
	void SetColorsAccordingToNumberOfPlayers () {

		GameObject canvasGO = GameObject.Find("Canvas");
		GameObject pieces = canvasGO.transform.Find("Pieces").gameObject;
		Transform board = canvasGO.transform.Find("Board");

		int numberOfLocalPlayers = GarvovoPrefs.GetInt("NumberOfLocalPlayers", 4);
		LM_Global.numberOfLocalPlayers = numberOfLocalPlayers;

		// Only a computer game sets a user-controlled color. A saved name other than the four
		// colors leaves all four flags false.
		LM_Global.isBlueUserControlled = false;
		LM_Global.isRedUserControlled = false;
		LM_Global.isGreenUserControlled = false;
		LM_Global.isYellowUserControlled = false;

		if(isComputerGame)
		{
			if(userControlledColorName == "Blue")
			{
				LM_Global.isBlueUserControlled = true;
			}else if(userControlledColorName == "Red")
			{
				LM_Global.isRedUserControlled = true;
			}else if(userControlledColorName == "Green")
			{
				LM_Global.isGreenUserControlled = true;
			}else if(userControlledColorName == "Yellow")
			{
				LM_Global.isYellowUserControlled = true;
			}
		}
		
		//for disabling quit buttons.
		List<string> colorsToDisable = new List<string>() { "Blue", "Red", "Green", "Yellow" };
		
		// Every seat's "Quit" marker starts hidden. NextTurn and SomeOneLeftTheGame later treat an
		// active marker as a seat whose player has left.
		foreach(string colorName in colorsToDisable)
		{
			board.Find(colorName + " Place").Find("Quit").gameObject.SetActive(false);
		}
		
		switch(numberOfLocalPlayers)
		{
		case 2:
			// Offline, both IDs are 0. Online, int.Parse throws a FormatException if an ID is not
			// numeric.
			int otherPlayerServerID = isOnlineMultiplayer ? int.Parse(GlobalUtility.Instance.opponents[0].id) : 0;
			int myServerID = isOnlineMultiplayer ? int.Parse(GlobalUtility.Instance.id) : 0;
			// Only "Blue-Green" and "Red-Yellow" are handled. Any other value only logs a message,
			// and this method leaves the active flags unchanged.
			string colorSet = GarvovoPrefs.GetString("LM_TwoPlayers_ColorSet", "Blue-Green");
			
			switch(colorSet)
			{
			case "Blue-Green":
				
				LM_Global.isBlueActive = true;
				LM_Global.isGreenActive = true;
				LM_Global.isRedActive = false;
				LM_Global.isYellowActive = false;
				
				if(isComputerGame)
				{
					string myName = isOnlineMultiplayer ? GlobalUtility.Instance.name : "You";
					string computerName = isOnlineMultiplayer ? GlobalUtility.Instance.opponents[0].name : "Computer";

					board.Find(userControlledColorName + " Place").Find("Player Name").gameObject.GetComponent<Text>().text = myName;

					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("You").gameObject.GetComponent<Text>().text = myName;
					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("Computer").gameObject.GetComponent<Text>().text = computerName;

					if(LM_Global.isBlueUserControlled)
					{
						board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = computerName;
					}else if(LM_Global.isGreenUserControlled)
					{
						board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = computerName;
					}

					// When blue is the user's color the user gets the blue sprite and the other
					// side green; in every other case the sprites are reversed.
					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("Your Piece").gameObject.GetComponent<Image>().sprite = 
						(LM_Global.isBlueUserControlled) ? bluePiece : greenPiece;
					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("Computer Piece").gameObject.GetComponent<Image>().sprite = 
						(LM_Global.isBlueUserControlled) ? greenPiece : bluePiece;

					if(isOnlineMultiplayer)
					{
						// The user's seat is blue only when blue is user-controlled; otherwise
						// green is treated as the user's seat.
						GameObject thisTurnUserControlledGO = LM_Global.isBlueUserControlled ? blueTurnGO : greenTurnGO;
						GameObject thisTurnComputerControlledGO = thisTurnUserControlledGO == blueTurnGO ? greenTurnGO : blueTurnGO;
						
						SetDataForOnlineMultiplayerUsingTurnGo(thisTurnUserControlledGO, GlobalUtility.Instance.name, myServerID.ToString(), GlobalUtility.Instance.dp, GlobalUtility.Instance.countryName, GlobalUtility.Instance.countryFlag);
						SetDataForOnlineMultiplayerUsingTurnGo(thisTurnComputerControlledGO, GlobalUtility.Instance.opponents[0].name, otherPlayerServerID.ToString(), GlobalUtility.Instance.opponents[0].dp, GlobalUtility.Instance.GetCountryNameWithID(int.Parse(GlobalUtility.Instance.opponents[0].country) - 1), GlobalUtility.Instance.GetCountryFlagWithID(int.Parse(GlobalUtility.Instance.opponents[0].country) - 1));
						
						//two player online turn game object
						canvasGO.transform.Find("2 Player Online Turn").Find("BG").Find("Your Piece").gameObject.GetComponent<Image>().sprite = 
							(LM_Global.isBlueUserControlled) ? bluePiece : greenPiece;
						canvasGO.transform.Find("2 Player Online Turn").Find("BG").Find("Computer Piece").gameObject.GetComponent<Image>().sprite = 
							(LM_Global.isBlueUserControlled) ? greenPiece : bluePiece;
						
						GameObject userControlPiecesGO = thisTurnUserControlledGO == blueTurnGO ? pieces.transform.Find("Blue Pieces").gameObject : pieces.transform.Find("Green Pieces").gameObject;
						GameObject otherPlayerControlPiecesGO = thisTurnUserControlledGO == blueTurnGO ? pieces.transform.Find("Green Pieces").gameObject : pieces.transform.Find("Blue Pieces").gameObject;
						
						// Each color's pieces object has four children, and each child gets the
						// server ID of the player who owns that color.
						for(int i = 0; i < 4; i++)
						{
							userControlPiecesGO.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = myServerID.ToString();
							otherPlayerControlPiecesGO.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = otherPlayerServerID.ToString();
						}
						
						//for first turn only...
						//so that smallest server id will get first chance...
						if(myServerID < otherPlayerServerID)
						{
							totalTurns += thisTurnUserControlledGO == blueTurnGO ? 0 : 1;
							GlobalUtility.DebugIncrease(gameObject, thisTurnUserControlledGO == blueTurnGO ? 0 : 1);
						}else{
							totalTurns += thisTurnUserControlledGO == blueTurnGO ? 1 : 0;
							GlobalUtility.DebugIncrease(gameObject, thisTurnUserControlledGO == blueTurnGO ? 1 : 0);
						}
					}
				}else{
					// The leading "" + turns the saved name into a new string. The keys Two1Name
					// and Two2Name belong to the blue and green seats.
					board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Two1Name", "Player 1");
					board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Two2Name", "Player 2");
				}
				
				// The two colors that are not in the set lose their pieces, name labels and turn
				// objects.
				pieces.transform.Find("Red Pieces").gameObject.SetActive(false);
				pieces.transform.Find("Yellow Pieces").gameObject.SetActive(false);
				
				board.Find("Red Place").Find("Player Name").gameObject.SetActive(false);
				board.Find("Yellow Place").Find("Player Name").gameObject.SetActive(false);
				
				redTurnGO.SetActive(false);
				yellowTurnGO.SetActive(false);
				
				break;
			case "Red-Yellow":
				
				LM_Global.isRedActive = true;
				LM_Global.isYellowActive = true;
				LM_Global.isBlueActive = false;
				LM_Global.isGreenActive = false;

				if(isComputerGame)
				{
					string myName = isOnlineMultiplayer ? GlobalUtility.Instance.name : "You";
					string computerName = isOnlineMultiplayer ? GlobalUtility.Instance.opponents[0].name : "Computer";

					board.Find(userControlledColorName + " Place").Find("Player Name").gameObject.GetComponent<Text>().text = myName;

					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("You").gameObject.GetComponent<Text>().text = myName;
					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("Computer").gameObject.GetComponent<Text>().text = computerName;

					if(LM_Global.isRedUserControlled)
					{
						board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = computerName;
					}else if(LM_Global.isYellowUserControlled)
					{
						board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = computerName;
					}
					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("Your Piece").gameObject.GetComponent<Image>().sprite = 
						(LM_Global.isRedUserControlled) ? redPiece : yellowPiece;
					canvasGO.transform.Find("2 Player Computer Turn").Find("BG").Find("Computer Piece").gameObject.GetComponent<Image>().sprite = 
						(LM_Global.isRedUserControlled) ? yellowPiece : redPiece;
					
					if(isOnlineMultiplayer)
					{
						GameObject thisTurnUserControlledGO = LM_Global.isRedUserControlled ? redTurnGO : yellowTurnGO;
						GameObject thisTurnComputerControlledGO = thisTurnUserControlledGO == redTurnGO ? yellowTurnGO : redTurnGO;
						
						SetDataForOnlineMultiplayerUsingTurnGo(thisTurnUserControlledGO, GlobalUtility.Instance.name, myServerID.ToString(), GlobalUtility.Instance.dp, GlobalUtility.Instance.countryName, GlobalUtility.Instance.countryFlag);
						SetDataForOnlineMultiplayerUsingTurnGo(thisTurnComputerControlledGO, GlobalUtility.Instance.opponents[0].name, otherPlayerServerID.ToString(), GlobalUtility.Instance.opponents[0].dp, GlobalUtility.Instance.GetCountryNameWithID(int.Parse(GlobalUtility.Instance.opponents[0].country) - 1), GlobalUtility.Instance.GetCountryFlagWithID(int.Parse(GlobalUtility.Instance.opponents[0].country) - 1));
						
						//two player online turn game object
						canvasGO.transform.Find("2 Player Online Turn").Find("BG").Find("Your Piece").gameObject.GetComponent<Image>().sprite = 
							(LM_Global.isRedUserControlled) ? redPiece : yellowPiece;
						canvasGO.transform.Find("2 Player Online Turn").Find("BG").Find("Computer Piece").gameObject.GetComponent<Image>().sprite = 
							(LM_Global.isRedUserControlled) ? yellowPiece : redPiece;
						
						GameObject userControlPiecesGO = thisTurnUserControlledGO == redTurnGO ? pieces.transform.Find("Red Pieces").gameObject : pieces.transform.Find("Yellow Pieces").gameObject;
						GameObject otherPlayerControlPiecesGO = thisTurnUserControlledGO == redTurnGO ? pieces.transform.Find("Yellow Pieces").gameObject : pieces.transform.Find("Red Pieces").gameObject;
						
						for(int i = 0; i < 4; i++)
						{
							userControlPiecesGO.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = myServerID.ToString();
							otherPlayerControlPiecesGO.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = otherPlayerServerID.ToString();
						}
						
						//for first turn only...
						//so that smallest server id will get first chance...
						if(myServerID < otherPlayerServerID)
						{
							totalTurns += thisTurnUserControlledGO == redTurnGO ? 1 : 2;
							GlobalUtility.DebugIncrease(gameObject, thisTurnUserControlledGO == redTurnGO ? 1 : 2);
						}else{
							totalTurns += thisTurnUserControlledGO == redTurnGO ? 2 : 1;
							GlobalUtility.DebugIncrease(gameObject, thisTurnUserControlledGO == redTurnGO ? 2 : 1);
						}
					}
				}else{
					// The red-yellow set reads its names from the Two3Name and Two4Name keys, with
					// the same "Player 1" and "Player 2" defaults.
					board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Two3Name", "Player 1");
					board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Two4Name", "Player 2");
				}
				
				pieces.transform.Find("Blue Pieces").gameObject.SetActive(false);
				pieces.transform.Find("Green Pieces").gameObject.SetActive(false);
				
				board.Find("Blue Place").Find("Player Name").gameObject.SetActive(false);
				board.Find("Green Place").Find("Player Name").gameObject.SetActive(false);
				
				blueTurnGO.SetActive(false);
				greenTurnGO.SetActive(false);
				
				break;
			default:
				Debug.Log("2 players local multiplayer, but out of color sets.");
				break;
			}
			
			break;
			
		case 3:
			// The list holds the three saved piece labels, one per player slot, such as "Blue
			// Piece".
			List<string> lst = new List<string>() {
				GarvovoPrefs.GetString("LM_ThreePlayers_One", "Blue Piece"),
				GarvovoPrefs.GetString("LM_ThreePlayers_Two", "Red Piece"),
				GarvovoPrefs.GetString("LM_ThreePlayers_Three", "Green Piece") };
			
			string[] colors = new string[4] {"Blue", "Red", "Green", "Yellow"};
			
			for(int i = 0; i < colors.Length; i++)
				
			{
				string colorToFind = colors[i];
				string colorPiece = "" + colorToFind + " Piece";
				string color_Pieces = "" + colorToFind + " Pieces";
				string colorPlace = "" + colorToFind + " Place";
				string colorTurn = "" + colorToFind + " Turn";
				
				// A color is active when its "<Color> Piece" label appears in the list. For
				// example, with {"Red Piece", "Green Piece", "Yellow Piece"}, blue is turned off
				// and red takes the name key "Three1Name" with the default "Player 1". If two
				// slots name the same piece, IndexOf returns the first slot, and only two colors
				// become active.
				if(lst.Contains(colorPiece))
				{
					if(i == 0)
					{
						LM_Global.isBlueActive = true;
					}else if(i == 1)
					{
						LM_Global.isRedActive = true;
					}else if(i == 2)
					{
						LM_Global.isGreenActive = true;
					}else if(i == 3)
					{
						LM_Global.isYellowActive = true;
					}
					pieces.transform.Find(color_Pieces).gameObject.SetActive(true);
					
					int nameIndexNumber = lst.IndexOf(colorPiece) + 1;
					board.Find(colorPlace).Find("Player Name").gameObject.GetComponent<Text>().text = 
						GarvovoPrefs.GetString("Three" + nameIndexNumber + "Name", "Player " + nameIndexNumber);
				}else{
					if(i == 0)
					{
						LM_Global.isBlueActive = false;
					}else if(i == 1)
					{
						LM_Global.isRedActive = false;
					}else if(i == 2)
					{
						LM_Global.isGreenActive = false;
					}else if(i == 3)
					{
						LM_Global.isYellowActive = false;
					}
					pieces.transform.Find(color_Pieces).gameObject.SetActive(false);
					// This hides the seat under the panel named "Turn", whichever panel Awake
					// chose.
					canvasGO.transform.Find("Turn").Find(colorTurn).gameObject.SetActive(false);
				}
			}
			
			break;
		case 4:
			Debug.Log("4 players are playing locally.");

			LM_Global.isBlueActive = true;
			LM_Global.isRedActive = true;
			LM_Global.isGreenActive = true;
			LM_Global.isYellowActive = true;

			if(isComputerGame)
			{
				if(isOnlineMultiplayer)
				{
					// The list holds my ID plus every opponent ID. Sort compares them as strings,
					// not numbers, so "12" sorts before "7".
					List<string> serverIDs = new List<string>();
					serverIDs.Add(GlobalUtility.Instance.id);
					foreach (JoinedRoomOpponentData opponent in GlobalUtility.Instance.opponents) 
					{
						serverIDs.Add(opponent.id);
					}
					serverIDs.Sort();

					// Turn order runs blue, red, green, yellow and back to blue. These four seats
					// are counted onward from the user's color. If no color is user-controlled,
					// every one of them is null.
					GameObject thisTurnGo = LM_Global.isBlueUserControlled ? blueTurnGO : LM_Global.isRedUserControlled ? redTurnGO : LM_Global.isGreenUserControlled ? greenTurnGO : LM_Global.isYellowUserControlled ? yellowTurnGO : null;
					GameObject nextTurnGo = thisTurnGo == blueTurnGO ? redTurnGO : thisTurnGo == redTurnGO ? greenTurnGO : thisTurnGo == greenTurnGO ? yellowTurnGO : thisTurnGo == yellowTurnGO ? blueTurnGO : null;
					GameObject nextButOneTurnGo = thisTurnGo == blueTurnGO ? greenTurnGO : thisTurnGo == redTurnGO ? yellowTurnGO : thisTurnGo == greenTurnGO ? blueTurnGO : thisTurnGo == yellowTurnGO ? redTurnGO : null;
					GameObject nextButTwoTurnGo = thisTurnGo == blueTurnGO ? yellowTurnGO : thisTurnGo == redTurnGO ? blueTurnGO : thisTurnGo == greenTurnGO ? redTurnGO : thisTurnGo == yellowTurnGO ? greenTurnGO : null;

					string thisTurnColor = thisTurnGo == blueTurnGO ? "Blue" : thisTurnGo == redTurnGO ? "Red" : thisTurnGo == greenTurnGO ? "Green" : thisTurnGo == yellowTurnGO ? "Yellow" : null;
					string nextTurnColor = nextTurnGo == blueTurnGO ? "Blue" : nextTurnGo == redTurnGO ? "Red" : nextTurnGo == greenTurnGO ? "Green" : nextTurnGo == yellowTurnGO ? "Yellow" : null;
					string nextButOneTurnColor = nextButOneTurnGo == blueTurnGO ? "Blue" : nextButOneTurnGo == redTurnGO ? "Red" : nextButOneTurnGo == greenTurnGO ? "Green" : nextButOneTurnGo == yellowTurnGO ? "Yellow" : null;
					string nextButTwoTurnColor = nextButTwoTurnGo == blueTurnGO ? "Blue" : nextButTwoTurnGo == redTurnGO ? "Red" : nextButTwoTurnGo == greenTurnGO ? "Green" : nextButTwoTurnGo == yellowTurnGO ? "Yellow" : null;

					GameObject thisTurnPieces = pieces.transform.Find(thisTurnColor + " Pieces").gameObject;
					GameObject nextTurnPieces = pieces.transform.Find(nextTurnColor + " Pieces").gameObject;
					GameObject nextButOneTurnPieces = pieces.transform.Find(nextButOneTurnColor + " Pieces").gameObject;
					GameObject nextButTwoTurnPieces = pieces.transform.Find(nextButTwoTurnColor + " Pieces").gameObject;

					// Sorted IDs are dealt to seats in turn order starting from mine. For example,
					// with ["11","24","35","40"] and mine "35" at index 2, the next seat gets
					// "40", the one after gets "11", and the last gets "24".
					int myServerIdIndex = serverIDs.IndexOf(GlobalUtility.Instance.id);
					// Wrapping an index from Count - 1 back to 0 assumes three opponents. With
					// two, the last seat wraps back to my own ID: its pieces get no ID, so the
					// first turn is not given to it, and it keeps its default turn data.
					int nextTurnServerIdIndex = myServerIdIndex == serverIDs.Count - 1 ? 0 : myServerIdIndex + 1;
					// Each of these indices wraps from the last slot of the list back to 0.
					int nextButOneTurnServerIdIndex = nextTurnServerIdIndex == serverIDs.Count - 1 ? 0 : nextTurnServerIdIndex + 1;
					int nextButTwoTurnServerIdIndex = nextButOneTurnServerIdIndex == serverIDs.Count - 1 ? 0 : nextButOneTurnServerIdIndex + 1;

					SetDataForOnlineMultiplayerUsingTurnGo(thisTurnGo, GlobalUtility.Instance.name, GlobalUtility.Instance.id, GlobalUtility.Instance.dp, GlobalUtility.Instance.countryName, GlobalUtility.Instance.countryFlag);
					// Opponent country numbers are 1-based, and 1 is subtracted to look up the
					// name and flag. Each opponent fills the seat whose assigned ID matches its
					// own.
					for (int i = 0; i < GlobalUtility.Instance.opponents.Count; i++) 
					{
						JoinedRoomOpponentData opponent = GlobalUtility.Instance.opponents[i];
						string countryName = GlobalUtility.Instance.GetCountryNameWithID(int.Parse(opponent.country) - 1);
						Sprite countryFlag = GlobalUtility.Instance.GetCountryFlagWithID(int.Parse(opponent.country) - 1);
						
						if(opponent.id == serverIDs[nextTurnServerIdIndex])
						{
							SetDataForOnlineMultiplayerUsingTurnGo(nextTurnGo, opponent.name, opponent.id, opponent.dp, countryName, countryFlag);
						} else if(opponent.id == serverIDs[nextButOneTurnServerIdIndex])
						{
							SetDataForOnlineMultiplayerUsingTurnGo(nextButOneTurnGo, opponent.name, opponent.id, opponent.dp, countryName, countryFlag);
						} else if(opponent.id == serverIDs[nextButTwoTurnServerIdIndex])
						{
							SetDataForOnlineMultiplayerUsingTurnGo(nextButTwoTurnGo, opponent.name, opponent.id, opponent.dp, countryName, countryFlag);
						}
					}


					// Every piece child gets its seat's ID. This is the field that the first-mover
					// loop below compares.
					for (int i = 0; i < 4; i++) 
					{
						thisTurnPieces.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = serverIDs[myServerIdIndex];
						nextTurnPieces.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = serverIDs[nextTurnServerIdIndex];
						nextButOneTurnPieces.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = serverIDs[nextButOneTurnServerIdIndex];
						nextButTwoTurnPieces.transform.GetChild(i).gameObject.GetComponent<PieceScript>().userServerID = nextButTwoTurnServerIdIndex == myServerIdIndex ? null : serverIDs[nextButTwoTurnServerIdIndex];
					}

					//for first turn only...
					//so that smallest server id will get first chance...
					for (int i = 0; i < 4; i++) 
					{
						// The index i is added to totalTurns, so the children of Pieces must be in
						// the order blue, red, green, yellow to match NextTurn's mapping. For
						// example, if the lowest sorted ID owns green, which is child 2, 2 is
						// added and green moves first.
						if(serverIDs[0] == pieces.transform.GetChild(i).GetChild(0).gameObject.GetComponent<PieceScript>().userServerID)
						{
							totalTurns += i;
							GlobalUtility.DebugIncrease(gameObject, i);
						}
					}
				}else if(LM_Global.isBlueUserControlled)
				{
					// Computers are numbered in turn order from the user. For example, with red as
					// the user, green is "Computer 1", yellow is "Computer 2" and blue is
					// "Computer 3".
					board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = "You";
					board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 1";
					board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 2";
					board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 3";
				}else if(LM_Global.isRedUserControlled)
				{
					board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 3";
					board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = "You";
					board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 1";
					board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 2";
				}else if(LM_Global.isGreenUserControlled)
				{
					board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 2";
					board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 3";
					board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = "You";
					board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 1";
				}else if(LM_Global.isYellowUserControlled)
				{
					board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 1";
					board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 2";
					board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = "Computer 3";
					board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = "You";
				}
			}else{
				// Local four-player names come from the keys Four1Name to Four4Name, in the order
				// blue, red, green, yellow.
				board.Find("Blue Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Four1Name", "Player 1");
				board.Find("Red Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Four2Name", "Player 2");
				board.Find("Green Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Four3Name", "Player 3");
				board.Find("Yellow Place").Find("Player Name").gameObject.GetComponent<Text>().text = "" + GarvovoPrefs.GetString("Four4Name", "Player 4");
			}
			break;
		default:
			Debug.Log("number of local players is not 2,3,4");
			break;
		}

		//to hide the CLAIMED label, if other players are not there in the online multi game that u are playing..with computer..showing user controlled only..
		if(isComputerGame && isOnlineMultiplayer)
		{
			// Only four-player games are handled here. Three-player games do not reach this block
			// in a way that changes anything.
			if(numberOfLocalPlayers == 2)
			{
				//nothing to do for two players..
			}else if(numberOfLocalPlayers == 4)
			{
				List<GameObject> allTurnGOs = new List<GameObject> () { blueTurnGO, redTurnGO, greenTurnGO, yellowTurnGO };
				// A name test with Contains means that "Red Turn" matches the saved color "Red".
				// Each other seat has its "message" child hidden.
				foreach (GameObject thisGo in allTurnGOs) 
				{
					// Uses PlayerPrefs, not GarvovoPrefs like the rest of this class, so the two
					// stores must agree on "UserControlled".
					if(!thisGo.name.Contains(PlayerPrefs.GetString("UserControlled")))
					{
						thisGo.transform.Find("message").gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reduces the turn object's name to its color, so "Blue Turn" becomes "BlueTurn" and then
	/// "Blue". It stores the server ID on that seat's Dice component, where FindColorByID later
	/// reads it. It relies on LM_Global.numberOfLocalPlayers, which is set at the start of
	/// SetColorsAccordingToNumberOfPlayers.
	/// </summary>
	void SetDataForOnlineMultiplayerUsingTurnGo (GameObject turnGo, string name, string serverID, Sprite dp, string countryName, Sprite countryFlag) {
		string color = turnGo.name;
		color = color.Replace(" ", "");
		color = color.Replace("Turn", "");

		turnGo.GetComponent<Dice>().userIdIfPlayingOnline = serverID;

		// In two-player games the labels live on the panel's shared "BG" object, on the "You" side
		// when the seat color is the user's and on the "Computer" side otherwise. Otherwise each
		// seat's turn object holds its own DP, country and flag, and the name goes on the board
		// place.
		if(LM_Global.numberOfLocalPlayers == 2)
		{
			if(userControlledColorName == color)
			{
				turnGo.transform.parent.Find("BG").Find("You").gameObject.GetComponent<Text>().text = name;
				turnGo.transform.parent.Find("BG").Find("Your DP").gameObject.GetComponent<Image>().sprite = dp;
				turnGo.transform.parent.Find("BG").Find("Your Flag").gameObject.GetComponent<Image>().sprite = countryFlag;
				turnGo.transform.parent.Find("BG").Find("Your Country").gameObject.GetComponent<Text>().text = countryName;
			}else{
				turnGo.transform.parent.Find("BG").Find("Computer").gameObject.GetComponent<Text>().text = name;
				turnGo.transform.parent.Find("BG").Find("Computer DP").gameObject.GetComponent<Image>().sprite = dp;
				turnGo.transform.parent.Find("BG").Find("Computer Flag").gameObject.GetComponent<Image>().sprite = countryFlag;
				turnGo.transform.parent.Find("BG").Find("Computer Country").gameObject.GetComponent<Text>().text = countryName;
			}
		}else{
			GameObject.Find("Canvas").transform.Find("Board").Find(color + " Place").Find("Player Name").gameObject.GetComponent<Text>().text = name;
			turnGo.transform.Find("DP").gameObject.GetComponent<Image>().sprite = dp;
			turnGo.transform.Find("Country").gameObject.GetComponent<Text>().text = countryName;
			turnGo.transform.Find("Flag").gameObject.GetComponent<Image>().sprite = countryFlag;
		}
	}
	#region Turns
	/// <summary>
	/// Picks the seat, makes it current, and then counts up. For example, totalTurns 6 gives 6 % 4
	/// = 2, which is green, and leaves 7.
	/// </summary>
	public void NextTurn () {
		LM_Global.StopFadingALLHome();
		LM_Global.MakeAllKillablesNull();
		
		GameObject turnGO = null;
		switch(totalTurns % 4)
		{
		case 0:
			turnGO = blueTurnGO;
			break;
		case 1:
			turnGO = redTurnGO;
			break;
		case 2:
			turnGO = greenTurnGO;
			break;
		case 3:
			turnGO = yellowTurnGO;
			break;
		}
		
		Dice.diceClickedByComputer = false;
		
		// ChangeTurn runs even for a seat that is then skipped. The recursive call's own
		// ChangeTurn cancels that seat's timers and coroutines.
		ChangeTurn(turnGO);
		
		totalTurns++;
		GlobalUtility.DebugIncrease(gameObject, 1);
		
		// The isXTurn flags read below are the ones ChangeTurn has just set for this seat.
		List<GameObject> allPieces = LM_Global.allPieces;
		int pc = 0;
		bool turnHasNoActivePlayer = false;
		if(LM_Global.isBlueTurn)
		{
			if(!LM_Global.isBlueActive)
			{
				turnHasNoActivePlayer = true;
			}else{
				for(int k = 0; k < allPieces.Count; k++)
				{
					// A piece counts when its currentlyPlacedID equals that color's fixed value:
					// 58 for blue, 64 red, 70 green, 76 yellow.
					if(allPieces[k].GetComponent<PieceScript>().isBluePiece && allPieces[k].GetComponent<PieceScript>().currentlyPlacedID == 58)
					{
						pc++;
					}
				}
			}
		}else if(LM_Global.isRedTurn)
		{
			if(!LM_Global.isRedActive)
			{
				turnHasNoActivePlayer = true;
			}else{
				for(int k = 0; k < allPieces.Count; k++)
				{
					if(allPieces[k].GetComponent<PieceScript>().isRedPiece && allPieces[k].GetComponent<PieceScript>().currentlyPlacedID == 64)
					{
						pc++;
					}
				}
			}
		}else if(LM_Global.isGreenTurn)
		{
			if(!LM_Global.isGreenActive)
			{
				turnHasNoActivePlayer = true;
			}else{
				for(int k = 0; k < allPieces.Count; k++)
				{
					if(allPieces[k].GetComponent<PieceScript>().isGreenPiece && allPieces[k].GetComponent<PieceScript>().currentlyPlacedID == 70)
					{
						pc++;
					}
				}
			}
		}else if(LM_Global.isYellowTurn)
		{
			if(!LM_Global.isYellowActive)
			{
				turnHasNoActivePlayer = true;
			}else{
				for(int k = 0; k < allPieces.Count; k++)
				{
					if(allPieces[k].GetComponent<PieceScript>().isYellowPiece && allPieces[k].GetComponent<PieceScript>().currentlyPlacedID == 76)
					{
						pc++;
					}
				}
			}
		}
		//for AI..
		if(turnHasNoActivePlayer || pc == 4)
		{
			// Each recursive call moves one seat further on. A seat is skipped when its color is
			// inactive or when all four of its pieces are counted.
			NextTurn();
		}
		
		//for online multiplayer.. skip the turn if a user has left the game..
		if(isComputerGame && isOnlineMultiplayer)
		{
			// The color is taken from the name the same way as in
			// SetDataForOnlineMultiplayerUsingTurnGo.
			string color = turnGO.name.Replace(" ", "");
			color = color.Replace("Turn", "");
			// An active "Quit" marker means SomeOneLeftTheGame has recorded this seat's player as
			// gone, so the seat is passed over.
			if(GameObject.Find("Canvas").transform.Find("Board").Find(color + " Place").Find("Quit").gameObject.activeSelf)
			{
				NextTurn();
				Dice.diceClickedByComputer = false;
			}
		}
	}
	
	/// <summary>
	/// Clears the previous turn's repeating invokes and coroutines, including a pending
	/// AutoClickTheDice, before setting up the new seat. It also shows the new seat's dice as the
	/// face for LM_Global.currentValuesToAdd, read as 1-based, so 6 picks allDiceImage[5].
	/// </summary>
	void ChangeTurn (GameObject currentTurnGo) {

		CancelInvoke("KickMeIfDoNotResponseInTime");
		CancelInvoke("UpdateTimerForOpponent");
		StopAllCoroutines();

		List<GameObject> allTurnsGO = new List<GameObject>() { blueTurnGO, redTurnGO, greenTurnGO, yellowTurnGO };
		
		// All four turn flags are cleared first, so exactly one is set again further down.
		LM_Global.MakeAllTurnFalse();
		
		for (int i = 0; i < allTurnsGO.Count; i++) 
		{
			GameObject thisGO = allTurnsGO[i];
			
			// Only the current seat keeps its button, arrow and dice. The button state is
			// overridden again below for computer games.
			thisGO.GetComponent<Button>().interactable = thisGO == currentTurnGo ? true  :  false;
			thisGO.transform.Find("arrow").gameObject.SetActive(thisGO == currentTurnGo ? true  :  false);
			thisGO.transform.Find("dice").gameObject.SetActive(thisGO == currentTurnGo ? true  :  false);

			if(isComputerGame && isOnlineMultiplayer && LM_Global.numberOfLocalPlayers == 4)
			{
				// The DP timer is first turned on and then set by whether this is the current
				// seat, so in four-player online games only the current seat shows it.
				thisGO.transform.Find("Timer On DP").gameObject.SetActive(true);

				if(thisGO != currentTurnGo)
				{
					thisGO.transform.Find("Timer On DP").gameObject.SetActive(false);
				}else{
					thisGO.transform.Find("Timer On DP").gameObject.SetActive(true);
				}
			}
		}
		//to just assign "6" as dice image, otherwise if u dont win & click again, it'll clldown with same time......but looks bad @ back
		currentTurnGo.transform.Find("dice").gameObject.GetComponent<Image>().sprite = currentTurnGo.GetComponent<Dice>().allDiceImage[LM_Global.currentValuesToAdd - 1];
		
		// Online, the countdown image is set up again for every turn: green, full, and with 15 s
		// left by default.
		if(isComputerGame && isOnlineMultiplayer)
		{
			if(LM_Global.numberOfLocalPlayers == 4)
			{
				currentTurnTimerImage = currentTurnGo.transform.Find("Timer On DP").gameObject.GetComponent<Image>();
			}else{
				// In two-player online games the turn object's name is matched against the saved
				// user color to pick between the user's DP timer and the opponent's.
				if(currentTurnGo.name.Contains(GarvovoPrefs.GetString("UserControlled")))
				{
					GameObject.Find("Canvas").transform.Find("2 Player Online Turn").Find("BG").Find("Timer On Your DP").gameObject.SetActive(true);
					GameObject.Find("Canvas").transform.Find("2 Player Online Turn").Find("BG").Find("Timer On Computer DP").gameObject.SetActive(false);

					currentTurnTimerImage = GameObject.Find("Canvas").transform.Find("2 Player Online Turn").Find("BG").Find("Timer On Your DP").gameObject.GetComponent<Image>();
				}else{
					GameObject.Find("Canvas").transform.Find("2 Player Online Turn").Find("BG").Find("Timer On Your DP").gameObject.SetActive(false);
					GameObject.Find("Canvas").transform.Find("2 Player Online Turn").Find("BG").Find("Timer On Computer DP").gameObject.SetActive(true);

					//here cumputer means opponent, don't get confused with the computer word..!!..
					currentTurnTimerImage = GameObject.Find("Canvas").transform.Find("2 Player Online Turn").Find("BG").Find("Timer On Computer DP").gameObject.GetComponent<Image>();
				}
			}

			currentTurnTimerImage.color = Color.green;
			timeRemainingToKick = timeToWaitBeforeKick;
			currentTurnTimerImage.fillAmount = 1f;
		}
		
		if(currentTurnGo == blueTurnGO)
		{
			// In computer games only the user's color stays clickable; in local games every seat
			// is clickable. Seats that are not user-controlled get an automatic dice click.
			currentTurnGo.GetComponent<Button>().interactable = isComputerGame ? LM_Global.isBlueUserControlled : true;

			LM_Global.isBlueTurn = true;
			if(isComputerGame && !LM_Global.isBlueUserControlled)
			{
				StartCoroutine(AutoClickTheDice(blueTurnGO));
			}
		}else if(currentTurnGo == redTurnGO)
		{
			currentTurnGo.GetComponent<Button>().interactable = isComputerGame ? LM_Global.isRedUserControlled : true;

			LM_Global.isRedTurn = true;
			if(isComputerGame && !LM_Global.isRedUserControlled)
			{
				StartCoroutine(AutoClickTheDice(redTurnGO));
			}
		}else if(currentTurnGo == greenTurnGO)
		{
			currentTurnGo.GetComponent<Button>().interactable = isComputerGame ? LM_Global.isGreenUserControlled : true;

			LM_Global.isGreenTurn = true;
			if(isComputerGame && !LM_Global.isGreenUserControlled)
			{
				StartCoroutine(AutoClickTheDice(greenTurnGO));
			}
		}else if(currentTurnGo == yellowTurnGO)
		{
			currentTurnGo.GetComponent<Button>().interactable = isComputerGame ? LM_Global.isYellowUserControlled : true;

			LM_Global.isYellowTurn = true;
			if(isComputerGame && !LM_Global.isYellowUserControlled)
			{
				StartCoroutine(AutoClickTheDice(yellowTurnGO));
			}
		}

		//to quit if u dont play in time... AFTER APPLYING STATES TO USER CONTROLLED COLOR..!! CAUTION
		if(isComputerGame && isOnlineMultiplayer)
		{
			// A clickable seat means the local user must act, so its countdown ends in a kick.
			// Other seats get a display-only countdown. The first tick runs at once, because the
			// delay is 0.
			if(currentTurnGo.GetComponent<Button>().interactable)
			{
				InvokeRepeating("KickMeIfDoNotResponseInTime", 0f, 0.1f);
			}else{
				InvokeRepeating("UpdateTimerForOpponent", 0f, 0.1f);
			}
		}
		
		// The fading effect is keyed by the turn object's name, such as "Blue Turn".
		LM_Global.StartFadingHome(currentTurnGo.name);
	}

	/// <summary>
	/// Runs every 0.1 s while the local user holds the turn. It turns the image red once 5 s or
	/// less remain. At 0 or below, unless the game is over, it stops itself, leaves the room and
	/// loads the "Start" scene.
	/// </summary>
	void KickMeIfDoNotResponseInTime () {
		timeRemainingToKick -= 0.1f;

		if(timeRemainingToKick <= 0)
		{
			if(!LM_Global.isGameOver)
			{
				CancelInvoke("KickMeIfDoNotResponseInTime");

				GlobalUtility.Instance.LeaveRoom();

				SceneManager.LoadScene("Start");
			}
		}else if(timeRemainingToKick <= 5)//i mean below 5 sec
		{
			currentTurnTimerImage.color = Color.red;
		}
		
		// The fill drops by 1/150 per tick, which is the default 15 s spread over 150 ticks.
		currentTurnTimerImage.fillAmount -= 1 / (timeToWaitBeforeKick * 10f);
	}

	/// <summary>
	/// Same countdown as KickMeIfDoNotResponseInTime, but shown on the opponent's seat. When it
	/// reaches zero it only stops itself and never leaves the room.
	/// </summary>
	void UpdateTimerForOpponent () {
		timeRemainingToKick -= 0.1f;
		
		if(timeRemainingToKick <= 0)
		{
			if(!LM_Global.isGameOver)
			{
				CancelInvoke("UpdateTimerForOpponent");
			}
		}else if(timeRemainingToKick <= 5)//i mean below 5 sec
		{
			currentTurnTimerImage.color = Color.red;
		}
		
		currentTurnTimerImage.fillAmount -= 1 / (timeToWaitBeforeKick * 10f);
	}
	
	/// <summary>
	/// Does nothing for a deactivated seat. Otherwise it waits 1 s, marks the click as coming from
	/// the computer, and rolls that seat's dice. A ChangeTurn within that second stops it through
	/// StopAllCoroutines.
	/// </summary>
	IEnumerator AutoClickTheDice (GameObject go) {
		
		if(go.activeSelf)
		{
			yield return new WaitForSeconds(1f);
			
			Dice.diceClickedByComputer = true;
			
			go.GetComponent<Dice>().DiceClicked();
		}
	}
	#endregion Turns

	/// <summary>
	/// Polls the blocked flag every frame. The dialog opens once, and its only button quits the
	/// application.
	/// </summary>
	void Update () {
		
		if(!blockedDialogOnScreen && GlobalUtility.Instance.is_blocked == 1)
		{
			blockedDialogOnScreen = true;

			NPBinding.UI.ShowAlertDialogWithSingleButton("BLOCKED..!", 
				"You are blocked from the game. You can not play this game anymore. Please quit the game now.", 
				"QUIT",
				delegate (string _buttonPressed) {
					blockedDialogOnScreen = false;
					Application.Quit();
				});
		}
	}

	/// <summary>
	/// Two-player games end at once with the local user as winner. In three- and four-player games,
	/// three departures leave only the local user, who is declared winner. Fewer departures remove
	/// each departed seat from play.
	/// </summary>
	public void SomeOneLeftTheGame () {
		string colorThatLeft = null;
		Transform board = GameObject.Find("Canvas").transform.Find("Board");
		Transform pieces = GameObject.Find("Canvas").transform.Find("Pieces");


		//for two player game when one quits
		if(LM_Global.numberOfLocalPlayers == 2)
		{
			SetMeWinner();
		}else if(GlobalUtility.Instance.idsWhoLeftTheGame.Count > 0)//3 & 4 player games
		{
			// The departure list is handled in full on every call. An active Quit marker shows
			// that a seat was already handled, so repeated calls skip it.
			if(GlobalUtility.Instance.idsWhoLeftTheGame.Count != 3)
			{
				for (int i = 0; i < GlobalUtility.Instance.idsWhoLeftTheGame.Count; i++) 
				{
					//if already done...do not ...AS U ARE DOING RUN-TIME JOIN CASE U MAY GET LESSENED ARRAY INDICES
					
					colorThatLeft = FindColorByID(GlobalUtility.Instance.idsWhoLeftTheGame[i]);
					
					// The ID must match an ID stored on one of the turn objects' Dice components.
					// Otherwise FindColorByID returns an empty string, and these name lookups have
					// no seat to find.
					if(!board.Find(colorThatLeft + " Place").Find("Quit").gameObject.activeSelf)
					{
						board.Find(colorThatLeft + " Place").Find("Quit").gameObject.SetActive(true);
						
						Transform thisPieces = pieces.Find(colorThatLeft + " Pieces");
						
						for(int k = 0; k < thisPieces.childCount; k++)
						{
							PieceScript thisPiece = thisPieces.GetChild(k).gameObject.GetComponent<PieceScript>();
							
							// The departed player's pieces go back to place ID 0 and their
							// starting position, and are shrunk to zero scale so they no longer
							// show.
							thisPiece.currentlyPlacedID = 0;
							
							thisPiece.gameObject.transform.localPosition = thisPiece.startingPos;
							thisPiece.transform.localScale = Vector3.zero;
						}
						
						//destroy images..
						foreach (ImagesToDeleteOnQuit item in imagesToDeleteOnQuit)
						{
							// Every list entry whose name matches the color has all its sprites
							// cleared.
							if(item.name == colorThatLeft)
							{
								foreach (Image img in item.allImages)
								{
									img.sprite = null;
								}
							}
						}
						
						//as each color has same turn name except the color.. 
						if(GameObject.Find("Canvas").transform.Find("Online Turn").Find(colorThatLeft + " Turn").Find("arrow" ).gameObject.activeSelf)
						{
							// If the departed seat holds the turn, shown by its arrow under the
							// "Online Turn" panel, play moves on at once.
							NextTurn();
						}
					}
				}
			}else{
				// All three opponents have gone. The local user is made winner, the game is ended
				// through the first piece in the list, and the winner slots are adjusted 0.1 s
				// later.
				SetMeWinner();

				LM_Global.allPieces[0].GetComponent<PieceScript>().GameOver();

				Invoke("DisableQuitWinners", 0.1f);
			}
		}
	}

	/// <summary>
	/// Runs 0.1 s after the GameOver call in SomeOneLeftTheGame and leaves only the "Winner 1" slot
	/// visible.
	/// </summary>
	void DisableQuitWinners () {
		Transform canvas = GameObject.Find("Canvas").transform;
		//only the remaining player is the winner
		canvas.Find("Game Complete").Find("Winner 1").gameObject.SetActive(true);
		// Slots 2 to 4 are hidden because the remaining player is the only one who finished.
		canvas.Find("Game Complete").Find("Winner 2").gameObject.SetActive(false);
		canvas.Find("Game Complete").Find("Winner 3").gameObject.SetActive(false);
		canvas.Find("Game Complete").Find("Winner 4").gameObject.SetActive(false);
	}

	void SetMeWinner () {
		// Fetches the manager through LM_Global rather than using this instance, and takes the
		// sprite of the user-controlled color from it. If no color is user-controlled, the sprite
		// is null.
		LM_TurnManager gameManager = LM_Global.GetGameController().GetComponent<LM_TurnManager>();
		Sprite pieceToSet = LM_Global.isBlueUserControlled ? gameManager.bluePiece : LM_Global.isRedUserControlled ? gameManager.redPiece : LM_Global.isGreenUserControlled ? gameManager.greenPiece : LM_Global.isYellowUserControlled ? gameManager.yellowPiece : null;

		// The first piece whose color string equals the saved user color carries the winner name
		// and sprite and ends the game. If no piece matches, nothing happens.
		for(int i = 0; i < LM_Global.allPieces.Count; i++)
		{
			PieceScript thisPiece = LM_Global.allPieces[i].GetComponent<PieceScript>();
			if(thisPiece.currentColorString == GarvovoPrefs.GetString("UserControlled"))
			{
				thisPiece.SetWinnerNameAndPiece(GarvovoPrefs.GetString("UserControlled"), pieceToSet);
				thisPiece.GameOver();

				break;
			}
		}
	}

	/// <summary>
	/// Checks the four seats in the order blue, red, green, yellow and returns the color of the
	/// first one whose Dice ID equals the given ID, such as "Green" from "Green Turn". It returns
	/// an empty string when no seat matches.
	/// </summary>
	public string FindColorByID (string idToFind) {
		string color = string.Empty;
		List<GameObject> allDices = new List<GameObject> () { blueTurnGO, redTurnGO, greenTurnGO, yellowTurnGO };

		foreach (GameObject thisDice in allDices) 
		{
			// These IDs are written only by SetDataForOnlineMultiplayerUsingTurnGo, so seats
			// without online data never match.
			if(thisDice.GetComponent<Dice>().userIdIfPlayingOnline == idToFind)
			{
				color = thisDice.name;
				color = color.Replace(" ", "");
				color = color.Replace("Turn", "");
				break;
			}
		}

		return color;
	}
}
/// <summary>
/// Serializable so the list of images to clear can be filled in from the Inspector.
/// </summary>
[System.Serializable]
public class ImagesToDeleteOnQuit
{
	/// <summary>
	/// Must equal a color string such as "Red", because SomeOneLeftTheGame compares it with the
	/// departed color.
	/// </summary>
	public string name;
	/// <summary>
	/// Every image listed here has its sprite set to null when the matching color's player leaves.
	/// </summary>
	public List<Image> allImages;
}
