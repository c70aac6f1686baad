/*
 * Logs a player in to Facebook, collects their id and name, profile picture, email and an IP-based
 * country, then uploads the profile once. Three Graph requests and two coroutines finish in any
 * order, and each success sets its own flag. Update polls those four flags every frame and sends
 * the profile when all are true, the player is logged in and
 * GlobalUtility.isConnectedToAmazonServers is set. The country field is the hand-off between the
 * IP lookup and the coroutine that applies it to the flag dropdown. Logging out wipes stored prefs
 * except six game counters and reloads Start.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FBManager : MonoBehaviour {
    /// <summary>
    /// Stays null until GetLocationByIP finishes; GotLocationCompleted polls it, so any non-empty
    /// value ends its wait.
    /// </summary>
    string country = null;
    bool isUpdatedToServers = false;
    /// <summary>
    /// A failed Graph call leaves its flag false, so Update never uploads the profile in that case.
    /// </summary>
    bool gotIDandName = false, gotEmail = false, gotLocation = false, gotPicture = false;
    
    /// <summary>
    /// The IP lookup starts at launch, before any login, so the country is often known by the time
    /// login completes.
    /// </summary>
    IEnumerator Start() {
        InitializeFacebook();
        StartCoroutine(GetLocationByIP());
        yield return null;
    }

    void Update() {
        // isUpdatedToServers makes the upload happen at most once for this component.
        if(!isUpdatedToServers && FB.IsLoggedIn && GlobalUtility.isConnectedToAmazonServers) {
            if(gotIDandName == true && gotEmail == true && gotLocation == true && gotPicture == true) {
                // A player with no stored TotalCoins is uploaded with 10000 coins.
                GlobalUtility.Instance.UpdateUser("facebook_dp",
                                                  GarvovoPrefs.GetString("GuestFBID"),
                                                  GarvovoPrefs.GetInt("TotalCoins", 10000),
                                                  0);
                isUpdatedToServers = true;
            }
        }
    }

    private void InitializeFacebook() {
        if(!FB.IsInitialized) {
            // OnFacebookUnityHide is passed as the callback for when Facebook UI hides or shows
            // the game.
            FB.Init(OnFacebookInitialized, OnFacebookUnityHide);
        } else {
            FB.ActivateApp();
        }
    }

    private void OnFacebookInitialized() {
        if(FB.IsInitialized) {
            FB.ActivateApp();
        } else {
            Debug.Log("Could not initialize app.");
        }
    }

    void OnFacebookUnityHide(bool isGameShown) {
        // Sets timeScale to 0 while Facebook UI covers the game and back to 1 when the game is
        // shown again.
        Time.timeScale = (isGameShown) ? 1 : 0;
    }

    public void LoginWithFacebbok() {
        // Without the email permission, GotFacebookEmail finds no field and stores an empty email.
        var permissions = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(permissions, OnFacebbokLoggedIn);
    }

    void OnFacebbokLoggedIn(ILoginResult result) {
        if(result.Error == null) {
            FacebookLoginCompleted();
        } else {
            Debug.Log("Error when loggin in to facebook." + "\n" + result.Error);
        }
    }

    void FacebookLoginCompleted() {
        // These requests run concurrently and their callbacks may arrive in any order, which is
        // why each has a separate flag.
        FB.API("/me", HttpMethod.GET, GotFacebookIdAndName);
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, GotFacebookPicture);
        FB.API("/me?fields=email", HttpMethod.GET, GotFacebookEmail);
        // Waits over frames until the IP lookup has set a country, without blocking the main thread.
        StartCoroutine(GotLocationCompleted());

        // These are written before any Graph data arrives, so a failed profile request still
        // leaves the player marked as logged in.
        GarvovoPrefs.SetInt("IsLoggedIn", 1);
        GarvovoPrefs.SetInt("LoggedInWithFB", 1);
        GlobalUtility.isLoggedInToFacebook = true;

        // The buttons are swapped only while the Start scene is active.
        if(SceneManager.GetActiveScene().name == "Start") {
            StartMainCamera smc = Camera.main.gameObject.GetComponent<StartMainCamera>();
            smc.loginPanel.SetActive(false);
            smc.profilePanel.transform.Find("FB Login").gameObject.SetActive(false);
            smc.profilePanel.transform.Find("FB Logout").gameObject.SetActive(true);
            smc.profilePanel.transform.Find("Login FB Text").gameObject.SetActive(false);
        }

        Debug.Log("facebook log in successful");
    }

    void GotFacebookIdAndName(IGraphResult result) {
        if(result.Error == null) {
            GlobalUtility.Instance.name = result.ResultDictionary["name"].ToString();
            GarvovoPrefs.SetString("GuestName", GlobalUtility.Instance.name);
            if(SceneManager.GetActiveScene().name == "Start") {            
                Camera.main.gameObject.GetComponent<StartMainCamera>().UpdateName();
            }
            Debug.Log("got facebook name = " + GarvovoPrefs.GetString("GuestName"));
            GarvovoPrefs.SetString("GuestFBID", result.ResultDictionary["id"].ToString());
            // GuestFBID was written on the line above, so the "fbID" default does not apply here.
            GlobalUtility.Instance.fbid = GarvovoPrefs.GetString("GuestFBID", "fbID");
            Debug.Log("fb id = " + GlobalUtility.Instance.fbid);
            gotIDandName = true;
        } else {
            Debug.Log("Error getting facebook details." + "\n" + result.Error);
        }
    }

    void GotFacebookEmail(IGraphResult result) {
        if(result.Error == null) {
            // The field is missing when the email permission is denied or the account has none.
            GlobalUtility.Instance.email = result.ResultDictionary.ContainsKey("email") ? result.ResultDictionary["email"].ToString() : "";
            GarvovoPrefs.SetString("GuestEmail", GlobalUtility.Instance.email);
            Debug.Log("Email = " + GlobalUtility.Instance.email);
            gotEmail = true;
        } else {
            Debug.Log("Error getting facebook email." + "\n" + result.Error);
        }
        
    }

    IEnumerator GetLocationByIP() {
        // Once a lookup has succeeded, later launches set country to placeholder text. It only
        // ends the wait in GotLocationCompleted, matches no dropdown entry, and so leaves the
        // saved GuestCountry unchanged.
        if(GarvovoPrefs.GetInt("CountryDetermined") == 0) {
            WWW www = new WWW("http://ip-api.com/line");
            yield return www;
            // The code treats the first line of the response as a status and the second as the
            // country name.
            var allLines = www.text.Split("\n"[0]);
            GarvovoPrefs.SetInt("CountryDetermined", (!string.IsNullOrEmpty(www.text) && allLines[0] == "success") ? 1 : 0);
            // On failure CountryDetermined stays 0, so the lookup runs again next launch, and
            // country becomes "worldwide".
            country = (!string.IsNullOrEmpty(www.text) && allLines[0] == "success") ? allLines[1] : "worldwide";
            Debug.Log("got new country = " + country);
        } else {
            country = "intentionaly useless text.";
            Debug.Log("already saved new country. so set useless = " + country);
        }        
    }

    IEnumerator GotLocationCompleted() {
        // The outer loop waits for a country, and the inner loop waits until the Start scene is
        // active; each idle pass yields one frame.
        while(true) {
            if(string.IsNullOrEmpty(country) == false) {
                while(true) {
                    if(SceneManager.GetActiveScene().name == "Start") {
                        StartMainCamera smc = Camera.main.gameObject.GetComponent<StartMainCamera>();
                        // If no option matches, the stored index (or 202 when none is stored) is
                        // written back unchanged, and countryName and countryFlagID are not
                        // updated.
                        int idNumber = GarvovoPrefs.GetInt("GuestCountry", 202);
                        List<Dropdown.OptionData> drops = GlobalUtility.allCountryDropDown.options;
                        for(int i = 0; i < drops.Count; i++) {
                            // The match ignores case, so a country of "india" selects an option
                            // whose text is "India".
                            if(drops[i].text.ToLower() == country.ToLower()) {
                                idNumber = i;
                                GlobalUtility.Instance.countryName = drops[i].text;
                                GlobalUtility.Instance.countryFlagID = idNumber;
                                break;
                            }
                        }
                        GarvovoPrefs.SetInt("GuestCountry", idNumber);
                        smc.UpdateCountryFlag();
                        Debug.Log("country flag set in fb manager & id = " + GarvovoPrefs.GetInt("GuestCountry"));
                        // Set even when no option matched, so a missing country does not block the
                        // profile upload.
                        gotLocation = true;
                        break;
                    }                    
                    yield return null;
                }
                break;
            }
            yield return null;
        }
    }

    void GotFacebookPicture(IGraphResult result) {
        if(result.Error == null) {
            if(result.Texture != null) {

                // The picture is stored as a JPEG under persistentDataPath before UpdateDP is
                // called.
                var filePath = Application.persistentDataPath + "//" + "dp.jpg";

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                File.WriteAllBytes(filePath, UnityEngine.ImageConversion.EncodeToJPG(result.Texture));
                Debug.Log("dp saved to = " + filePath);

                if (SceneManager.GetActiveScene().name == "Start") {
                    Camera.main.gameObject.GetComponent<StartMainCamera>().UpdateDP();
                }                
                Debug.Log("got facebook dp.");
                // A response without a texture leaves gotPicture false, so the profile is never
                // uploaded.
                gotPicture = true;
            } else {
                Debug.Log("facebook dp texture is null.");
            }
        } else {
            Debug.Log("Error getting facebook pic." + "\n" + result.Error);
        }
    }

    public void LogoutFromFacebook() {
        FB.LogOut();

        // These six counters are read before PlayerPrefs.DeleteAll and written back after it, so
        // win and match counts survive logout. Coins, name, country and the login flags do not
        // survive it.
        Dictionary<string, int> keyValue = new Dictionary<string, int>();
        keyValue.Add("LudoVSMultiplayer", GarvovoPrefs.GetInt("LudoVSMultiplayer"));
        keyValue.Add("LudoConsecutiveWinsMultiplayer", GarvovoPrefs.GetInt("LudoConsecutiveWinsMultiplayer"));
        keyValue.Add("LudoVSComputer", GarvovoPrefs.GetInt("LudoVSComputer"));
        keyValue.Add("LudoConsecutiveWinsComputer", GarvovoPrefs.GetInt("LudoConsecutiveWinsComputer"));
        keyValue.Add("SLVSMultiplayer", GarvovoPrefs.GetInt("SLVSMultiplayer"));
        keyValue.Add("SLVSComputer", GarvovoPrefs.GetInt("SLVSComputer"));

        PlayerPrefs.DeleteAll();

        foreach (KeyValuePair<string, int> pair in keyValue) {
            GarvovoPrefs.SetInt(pair.Key, pair.Value);
        }

        // Reloading Start shows the scene in its logged-out state.
        SceneManager.LoadScene("Start");
    }
}
