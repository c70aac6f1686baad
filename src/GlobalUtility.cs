using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one object kept across scenes: the player's profile, the room's data from the game server,
/// the country list and the coins.
/// </summary>
public class GlobalUtility : MonoBehaviour {
    public static GlobalUtility Instance;
    public static bool isConnectedToAmazonServers = false;
    public static bool isLoggedInToFacebook = false;
    public static Dropdown allCountryDropDown;

    public SoundManager soundManager;
    public string id, fbid, email, countryName;
    public int countryFlagID, is_blocked;
    public Sprite dp, countryFlag;
    public List<JoinedRoomOpponentData> opponents = new List<JoinedRoomOpponentData>();
    public List<string> idsWhoLeftTheGame = new List<string>();

    void Awake() {
        // A reloaded Start scene brings a second copy, which gives way to the one already kept.
        if(Instance != null) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // One option a country, in the order of the list; the flags are blank placeholders.
        allCountryDropDown = gameObject.AddComponent<Dropdown>();
        foreach(string country in Resources.Load<TextAsset>("Countries").text.Split('\n')) {
            if(country != "") {
                Sprite flag = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                flag.name = country;
                allCountryDropDown.options.Add(new Dropdown.OptionData(country, flag));
            }
        }
    }

    void Start() {
        isConnectedToAmazonServers = GameServer.Connect();
    }

    public void AddCoins(int coins) {
        GarvovoPrefs.SetInt("TotalCoins", GarvovoPrefs.GetInt("TotalCoins", 10000) + coins);
    }

    public void UpdateUser(string dp, string fbid, int coins, int is_blocked) {
        // The server's country ids are one-based, like the opponents' ones that LM_TurnManager reads.
        GameServer.Send(JsonConvert.SerializeObject(new {
            action = "UpdateUser", name, email, fbid, dp, country = countryFlagID + 1, coins, is_blocked
        }));
    }

    public void LeaveRoom() {
        GameServer.Send(JsonConvert.SerializeObject(new { action = "LeaveRoom", id }));
        opponents.Clear();
        idsWhoLeftTheGame.Clear();
    }

    public string GetCountryNameWithID(int countryID) {
        return allCountryDropDown.options[countryID].text;
    }

    public Sprite GetCountryFlagWithID(int countryID) {
        return allCountryDropDown.options[countryID].image;
    }

    public static void DebugIncrease(GameObject go, int increase) {
        Debug.Log(increase + " added to the turn count on " + go.name);
    }
}
