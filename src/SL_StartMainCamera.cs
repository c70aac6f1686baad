using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Start_Snake_Ladder scene's camera: shows the player's coins.
/// </summary>
public class SL_StartMainCamera : MonoBehaviour {
    public List<Text> coinTexts = new List<Text>();

    void Start() {
        UpdateCoinsEveryWhere();
    }

    public void UpdateCoinsEveryWhere() {
        foreach(Text coinText in coinTexts) {
            coinText.text = GarvovoPrefs.GetInt("TotalCoins", 10000).ToString();
        }
    }
}
