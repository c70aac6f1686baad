using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One piece on the board: its colour, taken from its parent "<colour> Pieces", where it stands
/// (0 at home) and where home is.
/// </summary>
public class PieceScript : MonoBehaviour {

	public string userServerID;
	public bool isBluePiece, isRedPiece, isGreenPiece, isYellowPiece;
	public string currentColorString;
	public int currentlyPlacedID;
	public Vector3 startingPos;

	void Awake () {
		currentColorString = transform.parent.name.Replace(" Pieces", "");
		isBluePiece = currentColorString == "Blue";
		isRedPiece = currentColorString == "Red";
		isGreenPiece = currentColorString == "Green";
		isYellowPiece = currentColorString == "Yellow";
		startingPos = transform.localPosition;
	}

	/// <summary>
	/// Puts the winner on the first empty "Winner N" of the game complete screen.
	/// </summary>
	public void SetWinnerNameAndPiece (string winnerName, Sprite piece) {
		Transform gameComplete = GameObject.Find("Canvas").transform.Find("Game Complete");
		for(int i = 1; i <= 4; i++)
		{
			Transform winner = gameComplete.Find("Winner " + i);
			if(winner.Find("Name").gameObject.GetComponent<Text>().text == "")
			{
				winner.Find("Name").gameObject.GetComponent<Text>().text = winnerName;
				winner.Find("Piece").gameObject.GetComponent<Image>().sprite = piece;
				break;
			}
		}
	}

	public void GameOver () {
		LM_Global.isGameOver = true;
		GameObject.Find("Canvas").transform.Find("Game Complete").gameObject.SetActive(true);
	}
}
