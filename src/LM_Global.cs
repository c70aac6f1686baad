using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board's state for one game: who plays which colour, whose turn it is, the places, the pieces
/// and the fading home of the colour whose turn it is.
/// </summary>
public static class LM_Global {

	static readonly string[] colors = new string[4] {"Blue", "Red", "Green", "Yellow"};

	public static int numberOfLocalPlayers;
	public static bool isBlueUserControlled, isRedUserControlled, isGreenUserControlled, isYellowUserControlled;
	public static bool isBlueActive, isRedActive, isGreenActive, isYellowActive;
	public static bool isBlueTurn, isRedTurn, isGreenTurn, isYellowTurn;
	public static bool isGameOver;
	public static int currentValuesToAdd = 6;
	public static List<GameObject> allPlaces = new List<GameObject>();
	public static List<GameObject> allPieces = new List<GameObject>();
	public static List<GameObject> killablePieces = new List<GameObject>();
	static List<Image> fadingPlaces = new List<Image>();
	static Coroutine fadingHome;

	public static void ResetForNewGame () {
		numberOfLocalPlayers = 0;
		isBlueUserControlled = isRedUserControlled = isGreenUserControlled = isYellowUserControlled = false;
		isBlueActive = isRedActive = isGreenActive = isYellowActive = false;
		MakeAllTurnFalse();
		isGameOver = false;
		// The first turn's dice shows a six.
		currentValuesToAdd = 6;
		allPlaces.Clear();
		allPieces.Clear();
		MakeAllKillablesNull();
		fadingPlaces.Clear();
		fadingHome = null;
	}

	public static void FindAllBlankPlacesAndSortAccordingToID () {
		Transform places = GameObject.Find("Canvas").transform.Find("Board").Find("Places");
		for(int i = 0; i < places.childCount; i++)
		{
			allPlaces.Add(places.GetChild(i).gameObject);
		}
		allPlaces.Sort((a, b) => int.Parse(a.name).CompareTo(int.Parse(b.name)));
	}

	public static void GetAllPieces () {
		Transform pieces = GameObject.Find("Canvas").transform.Find("Pieces");
		foreach(string color in colors)
		{
			Transform colorPieces = pieces.Find(color + " Pieces");
			for(int i = 0; i < colorPieces.childCount; i++)
			{
				allPieces.Add(colorPieces.GetChild(i).gameObject);
			}
		}
	}

	public static void GetFadingPlaces () {
		Transform board = GameObject.Find("Canvas").transform.Find("Board");
		foreach(string color in colors)
		{
			fadingPlaces.Add(board.Find(color + " Place").gameObject.GetComponent<Image>());
		}
	}

	/// <summary>
	/// Fades the home of the colour named by the turn ("Red Turn": "Red Place") in and out until
	/// StopFadingALLHome. Before GetFadingPlaces has run there is no home to fade.
	/// </summary>
	public static void StartFadingHome (string turnName) {
		foreach(Image place in fadingPlaces)
		{
			if(place.name == turnName.Replace(" Turn", " Place"))
			{
				fadingHome = GetGameController().GetComponent<LM_TurnManager>().StartCoroutine(FadeHome(place));
			}
		}
	}

	static IEnumerator FadeHome (Image place) {
		while(true)
		{
			place.color = new Color(place.color.r, place.color.g, place.color.b, Mathf.PingPong(Time.time, 1f));
			yield return null;
		}
	}

	public static void StopFadingALLHome () {
		if(fadingHome != null)
		{
			GetGameController().GetComponent<LM_TurnManager>().StopCoroutine(fadingHome);
			fadingHome = null;
		}
		foreach(Image place in fadingPlaces)
		{
			place.color = new Color(place.color.r, place.color.g, place.color.b, 1f);
		}
	}

	public static void MakeAllKillablesNull () {
		killablePieces.Clear();
	}

	public static void MakeAllTurnFalse () {
		isBlueTurn = isRedTurn = isGreenTurn = isYellowTurn = false;
	}

	public static GameObject GetGameController () {
		return Object.FindObjectOfType<LM_TurnManager>().gameObject;
	}
}
