/*
 * Handles the consent buttons. Each one stores 1 or 2 under the consent key, passes the value to
 * the AdBanner on the Ads object if it has been found, reports it to PlayFab as the EU statistic,
 * and then loads the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;

public class Consent : MonoBehaviour
{



     GameObject ads;
     AdBanner admob;
     bool findAds;
     int userconsent;


     // Update is called once per frame
     void Update()
     {
          // The search runs every frame, and findAds stays true once the Ads object has been seen.
          ads = GameObject.Find("Ads"); //Find Gameobject
          if (ads != null)
          {
               admob = ads.GetComponent<AdBanner>();
               findAds = true;

          }
     }


     public void ConsentPA()
     {
          userconsent = 1;
          PlayerPrefs.SetInt("consent", userconsent);
          // Without an AdBanner only PlayerPrefs is updated, and AdBanner reads that key in its
          // Start.
          if (findAds == true)
          {
               admob.consent = 1;
          }

          UpdateConsent();

          SceneManager.LoadScene("mainmenu");

     }

     public void ConsentNPA()
     {
          userconsent = 2;
          PlayerPrefs.SetInt("consent", userconsent);
          if (findAds == true)
          {
               admob.consent = 2;
          }
          UpdateConsent();

          SceneManager.LoadScene("mainmenu");
     }

     void UpdateConsent()
     {
          PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest()
          {
               Statistics = new List<StatisticUpdate> {
             new StatisticUpdate { StatisticName = "EU", Value = userconsent }, },

          },
                        result => Debug.Log("CompleteEU"),
                        error => Debug.Log(error.GenerateErrorReport()));
     }
}
