/*
 * Keeps one AdMob controller alive across scenes. It loads a top banner, an interstitial and a
 * rewarded video at startup, and retries any failed load after 30 seconds. Start reads the stored
 * consent value before building requests, so every request knows whether to ask for
 * non-personalized ads. Update finds the Login and the two game scripts by object name. ShowInter,
 * ShowVid and the video events then change those scripts' click counts, status text and play time,
 * and ad events are reported to PlayFab as player statistics.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdBanner : MonoBehaviour
{
     BannerView bannerView;
     /// <summary>
     /// True only from a banner's OnAdLoaded until DestroyBanner runs or a load fails. LoadBanner
     /// and DestroyBanner use it to avoid requesting over a shown banner or destroying one twice.
     /// </summary>
     bool adsup = false;
     bool suspend = false;
     InterstitialAd interstitial;
     RewardBasedVideoAd rewardBasedVideo;
     GameObject eugameRunner;
     EUgame euGameScript;
     /// <summary>
     /// Set once the SREUGame object is found. Update then stops searching, and every use of
     /// euGameScript is guarded by it; usfindGame does the same for SRUSGame.
     /// </summary>
     public bool eufindGame;
     GameObject usgameRunner;
     USgame usGameScript;
     public bool usfindGame;
     /// <summary>
     /// Consent choice from PlayerPrefs. A value of 2 adds the non-personalized flag to every
     /// request, while 1, or the default 0 of a missing key, sends a plain request.
     /// </summary>
     public int consent;
     public bool vidReady;
     GameObject loginmain;
     Login login;
     bool findLogin;


     void Awake()
     {
          // The object survives scene loads. When a scene brings a second copy, that copy's Awake
          // sees two instances and destroys its own object, leaving the first one in charge.
          DontDestroyOnLoad(this);
          if (FindObjectsOfType(GetType()).Length > 1)
          {
               Destroy(gameObject);
          }
     }

     // Use this for initialization

     void Start()
     {

          consent = PlayerPrefs.GetInt("consent");

          string appId = "YOUR_ADMOB_APP_ID";
          MobileAds.Initialize(appId);
          this.rewardBasedVideo = RewardBasedVideoAd.Instance;
          this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
          this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
          this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFail;
          this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
          this.RequestRewardBasedVideo();
          this.RequestInter();
          this.LoadBanner();



     }

     void Update()
     {

          // Each lookup repeats every frame until its object exists, so objects created in later
          // scenes are still picked up.
          if (!findLogin)
          {
               loginmain = GameObject.Find("Login");
               if (loginmain != null)
               {
                    login = loginmain.GetComponent<Login>();
                    findLogin = true;
               }
          }

          if (!eufindGame)
          {
               eugameRunner = GameObject.Find("SREUGame");
               if (eugameRunner != null)
               {
                    euGameScript = eugameRunner.GetComponent<EUgame>();
                    eufindGame = true;
               }
          }

          if (!usfindGame)
          {
               usgameRunner = GameObject.Find("SRUSGame");
               if (usgameRunner != null)
               {
                    usGameScript = usgameRunner.GetComponent<USgame>();
                    usfindGame = true;
               }
          }

//checks for login and verifies no Ads
          if (adsup == true && login.noAds == true)
          {
               // Runs each frame while a banner is up and the login reports noAds, so any banner
               // that loads later is removed as soon as it loads.
               DestroyBanner();
          }

     }


     // Loads Banners
     public void LoadBanner()
     {
          // adsup is set only once a banner has loaded, so this skips a new request while one is
          // showing. A view still loading is destroyed before the new one replaces it.
          if (adsup == false)
          {
               if (bannerView != null)
               {
                    bannerView.Destroy();
               }
               this.RequestBannerTop();
          }


     }


     // Shows interstitial add
     public void ShowInter()
     {
          // With noAds set, no interstitial is shown and the game's click count is left unchanged.
          if (login.noAds == false)
          {
               if (interstitial.IsLoaded())
               {
                    // Showing an ad resets the running game's click count to zero. The banner is
                    // removed first and comes back in Interstitial_OnAdClosed.
                    if (eufindGame && euGameScript.euGameOn)
                    {
                         euGameScript.clickCount = 0;
                    }
                    else if (usfindGame && usGameScript.usGameOn)
                    {
                         usGameScript.clickCount = 0;
                    }
                    DestroyBanner();
                    interstitial.Show();
               }

               else if (eufindGame && euGameScript.euGameOn && !euGameScript.freePlay)
               {
                    // With no interstitial ready, the running game's click count is set to 13
                    // outside free play or 6 in free play, rather than zero.
                    euGameScript.clickCount = 13;
               }
               else if (usfindGame && usGameScript.usGameOn && !usGameScript.freePlay)
               {
                    usGameScript.clickCount = 13;
               }
               else if (eufindGame && euGameScript.euGameOn && euGameScript.freePlay)
               {
                    euGameScript.clickCount = 6;
               }
               else if (usfindGame && usGameScript.usGameOn && usGameScript.freePlay)
               {
                    usGameScript.clickCount = 6;

               }

          }
     }


     // shows rewarded video ad
     public void ShowVid()
     {
          // Unlike ShowInter, this does not check noAds. The banner is removed before the video
          // and reloaded in HandleRewardBasedVideoClosed.
          if (rewardBasedVideo.IsLoaded())
          {
               DestroyBanner();
               rewardBasedVideo.Show();
          }
          else
          {
               // Each game is checked on its own, so every game that is on gets the message.
               if (eufindGame && euGameScript.euGameOn)
               {
                    euGameScript.creditBalanceText.text = "No Ads Available\nPlease disable Ads blocker or check network connection and retry";
               }
               if (usfindGame && usGameScript.usGameOn)
               {
                    usGameScript.creditBalanceText.text = "No Ads Available\nPlease disable Ads blocker or check network connection and retry";
               }
          }

     }

//requests banner ad
     private void RequestBannerTop()
     {
          string bannerTopId = "YOUR_BANNER_AD_UNIT_ID";
          // Create a banner at the top of the screen.
          this.bannerView = new BannerView(bannerTopId, AdSize.SmartBanner, AdPosition.Top);

          // Add Event Handlers
          this.bannerView.OnAdLoaded += this.HandleOnBannerLoaded;
          // A successful load sets adsup, while a failure destroys this view and retries after 30
          // seconds.
          this.bannerView.OnAdFailedToLoad += this.HandleOnBannerFailedToLoad;

          // Create an empty ad request.
          if (consent == 2)
          {
               // Consent 2 marks the request as non-personalized through the npa extra, and every
               // other value sends a plain request. Interstitials and rewarded video make the same
               // choice.
               AdRequest request = new AdRequest.Builder()
                    .AddExtra("npa", "1")
                    .Build();
               this.bannerView.LoadAd(request);
          }
          else
          {
               AdRequest request = new AdRequest.Builder().Build();
               // Load the banner with the request.
               this.bannerView.LoadAd(request);
          }
     }


     // Request interstitial ad
     private void RequestInter()
     {
          string interId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
          // A new InterstitialAd with fresh handlers is made on every request, because the closed
          // and failed handlers destroy the previous one.
          this.interstitial = new InterstitialAd(interId);
          this.interstitial.OnAdFailedToLoad += this.Interstitial_OnAdFail;
          this.interstitial.OnAdClosed += this.Interstitial_OnAdClosed;
          if (consent == 2)
          {
               AdRequest request = new AdRequest.Builder()
                    .AddExtra("npa", "1")
                    .Build();
               this.interstitial.LoadAd(request);
          }
          else
          {
               AdRequest request = new AdRequest.Builder().Build();
               // Load the interstitial with the request.
               this.interstitial.LoadAd(request);
          }
     }

     // Rewarded video ad
     private void RequestRewardBasedVideo()
     {
          // Uses the shared RewardBasedVideoAd instance whose handlers were attached once in
          // Start, so only a new request is needed here.
          const string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
          if (consent == 2)
          {
               AdRequest request = new AdRequest.Builder()
                    .AddExtra("npa", "1")
                    .Build();
               this.rewardBasedVideo.LoadAd(request, adUnitId);
          }
          else
          {
               AdRequest request = new AdRequest.Builder().Build();
               // Load the rewarded video with the request.
               this.rewardBasedVideo.LoadAd(request, adUnitId);
          }
     }


     public void HandleOnBannerLoaded(object sender, System.EventArgs args)
     {
          // Every loaded banner reports TopMob, including reloads after a resume or after another
          // ad closes.
          adsup = true;
          UpdateBanner();
     }

     public void HandleOnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
     {
          Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
          // adsup is cleared so DestroyBanner won't destroy this view again. The coroutine is
          // started by name, with 30.0f as its only argument.
          adsup = false;
          bannerView.Destroy();
          StartCoroutine("ReloadBanner", 30.0f);
     }

     void Interstitial_OnAdClosed(object sender, System.EventArgs e)
     {
          // The statistic is sent first, then the used ad is destroyed and a new one requested.
          // Finally the banner removed in ShowInter is brought back.
          UpdateInsta();
          interstitial.Destroy();
          this.RequestInter();
          this.LoadBanner();

     }

     void Interstitial_OnAdFail(object sender, AdFailedToLoadEventArgs args)
     {
          // The failed ad is destroyed and RequestInter builds a new one after the countdown.
          interstitial.Destroy();
          StartCoroutine("ReloadInter", 30.0f);

     }

     public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
     {

          // Requests the next video and restores the banner removed by ShowVid. Rewards come only
          // from the rewarded and left-application events.
          this.RequestRewardBasedVideo();
          this.LoadBanner();

     }
     public void HandleRewardBasedVideoFail(object sender, AdFailedToLoadEventArgs args)
     {
          // Only a retry is scheduled; the shared instance is kept.
          StartCoroutine("ReloadVid", 30.0f);
     }


     public void HandleRewardBasedVideoRewarded(object sender, Reward args)
     {
          // Each running game shows the 10-minute message and gets Continue.
          UpdateVid();
          if (eufindGame && euGameScript.euGameOn)
          {
               euGameScript.creditBalanceText.text = "10 minutes free awarded. Completing Ads will award 30 minutes free";
               euGameScript.Continue();

          }

          if (usfindGame && usGameScript.usGameOn)
          {
               usGameScript.creditBalanceText.text = "10 minutes free awarded. Completing Ads will award 30 minutes free";
               usGameScript.Continue();
          }
     }

     public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
     {
          // Leaving the app from the video calls Continue30 with the 30-minute message instead.
          UpdateVid();
          if (eufindGame && euGameScript.euGameOn)
          {
               euGameScript.creditBalanceText.text = "30 minutes free awarded";
               euGameScript.Continue30();

          }

          if (usfindGame && usGameScript.usGameOn)
          {
               usGameScript.creditBalanceText.text = "30 minutes free awarded";
               usGameScript.Continue30();
          }
     }

     public void DestroyBanner()
     {
          // A banner is destroyed at most once, and calls made while no banner is up do nothing.
          if (adsup == true)
          {
               adsup = false;
               bannerView.Destroy();
          }
     }

     IEnumerator OnApplicationPause(bool pauseState)
     {
          // On pause the banner is destroyed, which clears adsup. On resume, after two seconds,
          // LoadBanner can therefore request a new one.
          if (pauseState == true)
          {
               DestroyBanner();
          }
          else
          {
               yield return new WaitForSeconds(2f);
               LoadBanner();
          }
     }




     void UpdateBanner()
     {
          // Reports a value of 1 for the TopMob statistic. The callbacks only log, so a failed
          // report leaves the ads unaffected.
          PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest()
          {
               Statistics = new List<StatisticUpdate> {
             new StatisticUpdate { StatisticName = "TopMob", Value = 1 }, },

          },
                         result => Debug.Log("CompleteBan"),
                         error => Debug.Log(error.GenerateErrorReport()));
     }


     void UpdateInsta()
     {
          PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest()
          {
               Statistics = new List<StatisticUpdate> {
             new StatisticUpdate { StatisticName = "Insta", Value = 1 }, },

          },
                        result => Debug.Log("CompleteInsta"),
                        error => Debug.Log(error.GenerateErrorReport()));
     }

     void UpdateVid()
     {
          PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest()
          {
               Statistics = new List<StatisticUpdate> {
             new StatisticUpdate { StatisticName = "Vid", Value = 1 }, },

          },
                        result => Debug.Log("CompleteVid"),
                        error => Debug.Log(error.GenerateErrorReport()));
     }



     IEnumerator ReloadBanner(float reloadbannertimer)
     {
          // Counts down in one-second steps. With 30.0f the value goes 29, 28 and so on down to 0,
          // and the reload happens when it reaches exactly 0, about 30 seconds after the failure.
          // ReloadInter and ReloadVid follow the same pattern.
          while (reloadbannertimer > 0.0f)
          {
               yield return new WaitForSeconds(1);
               reloadbannertimer--;
               if (reloadbannertimer == 0.0f)
               {
                    LoadBanner();
               }
          }
     }

     IEnumerator ReloadInter(float reloadintertimer)
     {
          while (reloadintertimer > 0.0f)
          {
               yield return new WaitForSeconds(1);
               reloadintertimer--;
               if (reloadintertimer == 0.0f)
               {
                    RequestInter();
               }
          }
     }

     IEnumerator ReloadVid(float reloadvidtimer)
     {
          while (reloadvidtimer > 0.0f)
          {
               yield return new WaitForSeconds(1);
               reloadvidtimer--;
               if (reloadvidtimer == 0.0f)
               {
                    RequestRewardBasedVideo();
               }
          }
     }


}
