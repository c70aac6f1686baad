/*
 * Fills the start scene's display from the saved prefs when it starts: the coin total goes into
 * every listed text, falling back to 10000 when none is saved, and the guest name into its text.
 * The saved country index picks the country, whose name and flag are stored on the kept
 * GlobalUtility. UpdateDP is not called by Start; it loads dp.jpg from the persistent data folder
 * and shares the sprite through GlobalUtility.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Start scene's camera: shows the player's coins, name, flag and picture from the prefs.
/// </summary>
public class StartMainCamera : MonoBehaviour {
    public GameObject loginPanel;
    public GameObject profilePanel;
    public List<Text> coinTexts = new List<Text>();
    public Text nameText;
    public Image flagImage;
    public Image dpImage;

    void Start() {
        UpdateCoinsEveryWhere();
        UpdateName();
        UpdateCountryFlag();
    }

    public void UpdateCoinsEveryWhere() {
        foreach(Text coinText in coinTexts) {
            coinText.text = GarvovoPrefs.GetInt("TotalCoins", 10000).ToString();
        }
    }

    public void UpdateName() {
        nameText.text = GarvovoPrefs.GetString("GuestName");
    }

    public void UpdateCountryFlag() {
        GlobalUtility global = GlobalUtility.Instance;
        // The saved index is used directly as an option index in GlobalUtility's country list, so
        // it must lie within that list or the two lookups below throw; UpdateUser later sends it
        // plus one.
        global.countryFlagID = GarvovoPrefs.GetInt("GuestCountry", 202);
        global.countryName = global.GetCountryNameWithID(global.countryFlagID);
        global.countryFlag = global.GetCountryFlagWithID(global.countryFlagID);
        flagImage.sprite = global.countryFlag;
    }

    public void UpdateDP() {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "//" + "dp.jpg"));
        GlobalUtility.Instance.dp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        dpImage.sprite = GlobalUtility.Instance.dp;
    }
}
