using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

/// <summary>
/// Shows Unity Ads placements and pays out coins only when a rewarded video plays to its end.
/// </summary>
public class AdsManager : MonoBehaviour {
    [HideInInspector]
    public string appID;
    [HideInInspector]
    public string bannerID;
    [HideInInspector]
    public string interstitialID;
    [HideInInspector]
    public string videoID;

    public string UNITY_IOS_GAME_ID;
    public string UNITY_ANDROID_GAME_ID;
    private string platform = string.Empty;

    private void Start() {
#if UNITY_IOS
        platform = "IOS";
#else
        platform = "ANDROID";
#endif

        Advertisement.Initialize((platform == "ANDROID") ? UNITY_ANDROID_GAME_ID : UNITY_IOS_GAME_ID);
    }
    
    public void ShowRewardedAd() {
        // Nothing is shown and no callback fires when the placement is not ready, so no coins are
        // granted.
        if(Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result) {
    switch (result) {
        case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
            GlobalUtility.Instance.AddCoins(100);
            // Only the two start scenes refresh their coin display; in any other scene the coins
            // are added without a UI update.
            if(SceneManager.GetActiveScene().name == "Start") {
                Camera.main.gameObject.GetComponent<StartMainCamera>().UpdateCoinsEveryWhere();
            } else if(SceneManager.GetActiveScene().name == "Start_Snake_Ladder") {
                Camera.main.gameObject.GetComponent<SL_StartMainCamera>().UpdateCoinsEveryWhere();
            }
            break;
        case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            break;
        case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            break;
        }
    }

    public void ShowInterstitialAd() {
        if(Advertisement.IsReady("video")) {
            Advertisement.Show("video");
        }
    }

}
