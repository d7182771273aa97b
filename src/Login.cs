/*
 * Signs the player in to PlayFab with the Android device ID at start, then chains requests for the
 * account email, the profile location and the inventory. The location sets consent, and the
 * inventory sets sub, expire, noAds and credits. The first inventory result loads the consent
 * scene or the main menu. Other scripts read the public fields and set emailLogin to ask for a
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;

public class Login : MonoBehaviour {

      private string PlayFabId;

    public bool consent;
	public bool offlinegameplay;

private string country;
    private string[] countrylist = new string[] { "AT", "BE", "BG", "HR", "CH", "CY" , "CZ" ,"DK" , "EE" , "FI" , "FR" , "DE" , "GR" , "HU" , "IS" , "IE" , "IT" , "LV" , "LI" , "LT" , "LU" , "MT" , "NL" , "NO" , "PL" , "PT" , "RO" , "SK" , "SI" , "SE" , "ES" , "GB"};

private bool gameOn;

    public string _email;
    public bool emailLogin;


	public bool noAds;
	public bool sub;
	public int credits;
	public string ID;
	public string expire;

	    void Awake()
        {
             // Keeps this object across scene loads; when a scene brings a second Login, the
             // newcomer finds two instances and destroys its own object, so the first keeps its
             // state.
             DontDestroyOnLoad(this);
            if( FindObjectsOfType(GetType()).Length > 1 )
            Destroy(gameObject);
        }    

	void Start () {
   
          PlayFabSettings.TitleId = "YOUR_TITLE_ID"; 
          var request = new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = SystemInfo.deviceUniqueIdentifier , CreateAccount = true};
     PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
	}

    void Update()
    {
        if(emailLogin)
        {
            // The flag is cleared before fetching, so each time Profile.Login sets it, exactly one
            // inventory request follows.
            emailLogin = false;
            Get();
        }
    }

      private void OnLoginSuccess(LoginResult result)
    {
        PlayFabId = result.PlayFabId;

        ID = PlayFabId;

        var request = new GetAccountInfoRequest();
        // The email request and the location chain complete independently, so _email may still be
        // unset when other code reads it.
        PlayFabClientAPI.GetAccountInfo(request, resultemail => 
        {
            _email = resultemail.AccountInfo.PrivateInfo.Email;
        }, error => {
            Debug.Log(error.GenerateErrorReport());
        });

        var request_location = new GetPlayerProfileRequest
        {
            PlayFabId = result.PlayFabId,
            ProfileConstraints = new PlayerProfileViewConstraints()
            {
                ShowLocations = true
            },
        };

        PlayFabClientAPI.GetPlayerProfile(request_location,
            ResultLocation,
            error => Debug.LogError(error.GenerateErrorReport()));
    }

    void ResultLocation(GetPlayerProfileResult locationresult)
    {
        List<LocationModel> locations = locationresult.PlayerProfile.Locations;
 
   // Only the last location's code survives the loop; with no locations, country keeps its earlier
   // value.
   foreach(var location in locations)
{
   country = location.CountryCode.ToString();
}

        foreach(string listedCountry in countrylist)
        {
            if(country == listedCountry)
            {
                consent = true;
            }

        }



        
        Get();
    }

	  void Get()
    {
    
        // Retrieves the user's inventory
       var invrequest = new GetUserInventoryRequest();

        PlayFabClientAPI.GetUserInventory(invrequest, GetInvent, OnLoginFailure);


    }

     public void GetInvent(GetUserInventoryResult inventory)
    {
        List<ItemInstance> items = inventory.Inventory;
      
        foreach (var item in items)
        {
        // Each subscription item sets the same flags; with several, expire holds the last match's
        // expiration, and a missing expiration gives an empty string.
        if (item.ItemId == "sub1")
            {
                 sub = true;
                 expire = item.Expiration.ToString();
                noAds = true;
           }

         if (item.ItemId == "sub2")
            {
                 sub = true;
                 expire = item.Expiration.ToString();
                noAds = true;
           }

           if (item.ItemId == "sub7")
            {
                 sub = true;
                 expire = item.Expiration.ToString();
                noAds = true;
           }

           if (item.ItemId == "sub30")
            {
               sub = true;
              expire = item.Expiration.ToString();
              noAds = true;
           }
    
        }

        Dictionary<string, int> virtualCurrency = inventory.VirtualCurrency;

        // Only the CR currency is read; if it is absent, credits keeps its earlier value.
        foreach (var item in virtualCurrency)
        {
            string name = item.Key;
            switch (name)
            {
                case "CR":
                    credits = item.Value;
                 

                    break;
            }
        }


        // gameOn lets only the first inventory result change scene; later refreshes only update
        // the fields.
        if(gameOn == false)
        {
        // GetInt returns 0 for a key never saved, so listed countries see the consent scene until
        // a non-zero value is stored.
        int consentActive = PlayerPrefs.GetInt("consent");
        if(consent == true && consentActive == 0)
        {
        gameOn = true;
        SceneManager.LoadScene("consent");
        }
        else
        {
          gameOn = true;
          SceneManager.LoadScene("mainmenu");
        }
        }
    }
		/// <summary>
		/// Also handles inventory errors from Get; only that exact login host-resolution report
		/// prints the hint.
		/// </summary>
		private void OnLoginFailure(PlayFabError error)
    {
        Debug.LogError(error.GenerateErrorReport());
        if(error.GenerateErrorReport() == "/Client/LoginWithAndroidDeviceID: Cannot resolve destination host")
		{
			print("Please check internet connection");
		}
    }


}
