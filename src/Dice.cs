using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One seat's dice: a roll shows its face, becomes the value to move by and hands the turn on.
/// </summary>
public class Dice : MonoBehaviour {

	public static bool diceClickedByComputer;
	public Sprite[] allDiceImage;
	public string userIdIfPlayingOnline;

	public void DiceClicked () {
		LM_Global.currentValuesToAdd = Random.Range(1, 7);
		transform.Find("dice").gameObject.GetComponent<Image>().sprite = allDiceImage[LM_Global.currentValuesToAdd - 1];
		Debug.Log((diceClickedByComputer ? "computer" : "player") + " rolled " + LM_Global.currentValuesToAdd + " for " + name);

		LM_Global.GetGameController().GetComponent<LM_TurnManager>().NextTurn();
	}
}
