using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the EU and US boards share with the ad object: the click count that leads to an
/// interstitial, the credit text and the free play that rewarded videos award.
/// </summary>
public class BoardRunner : MonoBehaviour
{
     public int clickCount;
     public bool freePlay;
     public Text creditBalanceText;
     int freePlayTimer;


     // 10 minutes of free play for a watched video
     public void Continue()
     {
          StartFreePlay(600);
     }

     // 30 minutes of free play for leaving through the video ad
     public void Continue30()
     {
          StartFreePlay(1800);
     }

     void StartFreePlay(int seconds)
     {
          // A new award gives its full length from now; only the first starts the countdown.
          freePlayTimer = seconds;
          if (freePlay == false)
          {
               freePlay = true;
               StartCoroutine(FreePlayCountdown());
          }
     }

     IEnumerator FreePlayCountdown()
     {
          while (freePlayTimer > 0)
          {
               yield return new WaitForSeconds(1);
               freePlayTimer--;
          }
          freePlay = false;
     }
}
