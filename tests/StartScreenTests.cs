using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests : GameTest
{
    const string Coins = "Canvas/Profile Panel/Coins";
    const string SignIn = "fbuser 1001 Alice alice@example.com";

    [Fact]
    public void AdsStartWithTheAndroidGameId()
    {
        // No command runs first, so the id must already be set by the start in the GameTest
        // constructor.
        Assert.Equal("1234567", Advertisement.gameId);
    }

    [Fact]
    public void FinishedRewardedVideoPaysCoinsShownOnBothStartScreens()
    {
        // Each finished rewarded video adds 100 to the starting 10000, and the total carries over
        // to Start_Snake_Ladder, whose coin label sits at another path.
        Run("tap Rewarded Ad");
        Assert.Equal("10100", TextOf(Coins));
        Run("scene Start_Snake_Ladder", "tap Rewarded Ad");
        Assert.Equal("10200", TextOf("Canvas/Coins"));
    }

    [Theory]
    [InlineData("Skipped")]
    [InlineData("Failed")]
    public void UnfinishedRewardedVideoPaysNothing(string result)
    {
        // The result is chosen before the tap; the GetInt default equals the starting total, so
        // the check holds whether the key was never written or written unchanged.
        Run("adresult " + result, "tap Rewarded Ad");
        Assert.Equal(10000, GarvovoPrefs.GetInt("TotalCoins", 10000));
        Assert.Equal("10000", TextOf(Coins));
    }

    [Fact]
    public void InterstitialIsShown()
    {
        Run("tap Interstitial Ad");
        Assert.Contains("Ads: showing video", output.ToString());
    }

    [Fact]
    public void StartInitializesSignInAndSavesTheLookedUpCountry()
    {
        Assert.True(FB.IsInitialized);
        // The lookup at start answered Pakistan, so the country is marked determined, and loading
        // Start again logs that it is already saved.
        Assert.Contains("got new country = Pakistan", output.ToString());
        Assert.Equal(1, GarvovoPrefs.GetInt("CountryDetermined"));
        Run("scene Start");
        Assert.Contains("already saved new country", output.ToString());
    }

    [Fact]
    public void FailedLookupGivesWorldwideAndIsAskedAgainAtTheNextStart()
    {
        // With the table empty the lookup stub answers fail for every address, and Program.Start
        // runs the start again so the lookup is repeated against it.
        lock (countries) countries.Clear();
        Program.Start();
        Run(SignIn, "tap FB Login");
        Assert.Contains("got new country = worldwide", output.ToString());
        // A failed lookup leaves CountryDetermined at 0 and stores 202 as GuestCountry; once the
        // table is restored, the next load of Start determines the country.
        Assert.Equal(0, GarvovoPrefs.GetInt("CountryDetermined"));
        Assert.Equal(202, GarvovoPrefs.GetInt("GuestCountry"));
        lock (countries) countries["127.0.0.1"] = "Pakistan";
        Run("scene Start");
        Assert.Equal(1, GarvovoPrefs.GetInt("CountryDetermined"));
    }

    [Fact]
    public void SignInShowsTheProfileAndSwapsTheLoginButtons()
    {
        Run(SignIn, "tap FB Login");
        Assert.Equal("Alice", TextOf("Canvas/Profile Panel/Name"));
        Assert.Equal("1001", GarvovoPrefs.GetString("GuestFBID"));
        Assert.Equal("alice@example.com", GarvovoPrefs.GetString("GuestEmail"));
        // Sign-in writes the picture to dp.jpg under the persistent data path and shows it as a
        // 128-pixel-wide texture.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "dp.jpg")));
        Assert.Equal(128, SpriteOf("Canvas/Profile Panel/DP").texture.width);
        Assert.Equal("Pakistan", SpriteOf("Canvas/Profile Panel/Flag").name);
        Assert.Equal("Pakistan", GlobalUtility.Instance.countryName);
        Assert.Equal(1, GarvovoPrefs.GetInt("IsLoggedIn"));
        Assert.Equal(1, GarvovoPrefs.GetInt("LoggedInWithFB"));
        Assert.Null(GameObject.Find("FB Login"));
        Assert.Null(GameObject.Find("Login FB Text"));
        Assert.NotNull(GameObject.Find("FB Logout"));
    }

    [Fact]
    public void SignInWithNoAccountLogsNothingIn()
    {
        // With no fbuser command before it, the tap leaves the user signed out and the login
        // button in place.
        Run("tap FB Login");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(0, GarvovoPrefs.GetInt("IsLoggedIn"));
        Assert.NotNull(GameObject.Find("FB Login"));
    }

    [Fact]
    public void UserRecordGoesToTheServerOnceWithAllFourPieces()
    {
        // No record is sent in the second before sign-in; afterwards exactly one is, holding the
        // account fields and the country as a number.
        Run("wait 1");
        Assert.Empty(GameServer.messages);
        Run(SignIn, "tap FB Login", "wait 1");
        string record = Assert.Single(GameServer.messages);
        Assert.Contains("\"name\":\"Alice\",\"email\":\"alice@example.com\",\"fbid\":\"1001\",\"dp\":\"facebook_dp\",\"country\":168", record);
    }

    [Fact]
    public void SignInWithNoEmailStillSendsTheUserRecord()
    {
        // Setting the account directly leaves out the email field; the record still goes out, with
        // an empty email.
        FB.account = new Dictionary<string, object> { ["id"] = "1001", ["name"] = "Alice" };
        Run("tap FB Login", "wait 1");
        Assert.Contains("\"name\":\"Alice\",\"email\":\"\",", Assert.Single(GameServer.messages));
    }

    [Fact]
    public void SignInBeforeTheLookupHasAnsweredWaitsForTheCountry()
    {
        Run(SignIn);
        // CountryDetermined is cleared before the scene loads, so Start opens with the country
        // undetermined.
        PlayerPrefs.SetInt("CountryDetermined", 0);
        SceneManager.LoadScene("Start");
        // The click runs on another thread and must return within five seconds, as Wait(5000)
        // gives false on a timeout; a second later the flag shows Pakistan and one record has been
        // sent.
        Assert.True(Task.Run(() => Find("Canvas/Profile Panel/FB Login").GetComponent<Button>().onClick.Invoke()).Wait(5000));
        Run("wait 1");
        Assert.Equal("Pakistan", SpriteOf("Canvas/Profile Panel/Flag").name);
        Assert.Single(GameServer.messages);
    }

    [Fact]
    public void SignInAnsweredOnAnotherScreenIsShownBackOnStart()
    {
        // The manager is taken while Start is loaded and its login runs after the switch to
        // Start_Snake_Ladder, again within five seconds; back on Start the signed-in profile must
        // show.
        FBManager fb = GameObject.Find("FBManager").GetComponent<FBManager>();
        Run(SignIn, "scene Start_Snake_Ladder");
        Assert.True(Task.Run(fb.LoginWithFacebbok).Wait(5000));
        Run("scene Start");
        Assert.Equal("Alice", TextOf("Canvas/Profile Panel/Name"));
        Assert.Equal(1, GarvovoPrefs.GetInt("IsLoggedIn"));
    }

    [Fact]
    public void LogoutKeepsTheStatisticsAndWipesTheRest()
    {
        string[] statistics = { "LudoVSMultiplayer", "LudoConsecutiveWinsMultiplayer", "LudoVSComputer", "LudoConsecutiveWinsComputer", "SLVSMultiplayer", "SLVSComputer" };
        // Each statistic gets its own key length, so a key that is wiped or swapped with another
        // fails the check.
        foreach (string key in statistics) GarvovoPrefs.SetInt(key, key.Length);
        Run(SignIn, "tap FB Login", "tap Rewarded Ad", "tap FB Logout");
        foreach (string key in statistics) Assert.Equal(key.Length, GarvovoPrefs.GetInt(key));
        Assert.Equal(0, GarvovoPrefs.GetInt("IsLoggedIn"));
        Assert.Equal("", TextOf("Canvas/Profile Panel/Name"));
        // The coins from the ad are not kept: after logout the label shows the starting 10000
        // again.
        Assert.Equal("10000", TextOf(Coins));
        Assert.NotNull(GameObject.Find("FB Login"));
        Assert.False(FB.IsLoggedIn);
    }

    [Fact]
    public void SignInDialogPausesTheGame()
    {
        Run(SignIn, "tap FB Login");
        // The time scale is logged as 0 while the dialog is open and is back at 1 once sign-in
        // completes.
        Assert.Contains("sign-in dialog open, time scale 0", output.ToString());
        Assert.Equal(1, Time.timeScale);
    }
}
