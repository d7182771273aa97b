/*
 * Shows the player's ID, email, consent button and subscription status from the persistent Login
 * object, and lets the player register or sign in with email and password through PlayFab. Both
 * actions report their outcome in a shared message button. A successful email sign-in sets
 * Login.emailLogin so that Login refreshes its inventory values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class Profile : MonoBehaviour {

  private GameObject loginmain;
  private Login login;
  private bool profileLogin;
    public Text ID;
    public Text emailText;
    public Text _emailin;
    public Text _pass;
    public Button errorButton;
    public Button registerBut;
    public Button loginBut;
    public Button consentBut;
    public Text _error;

	public Text subText;
    

    

	void Update()
	{
           // The panel is filled once, on the first frame the Login object is found; later changes
           // to its sub or expire fields are not shown.
           if (profileLogin == false)
        {
        loginmain = GameObject.Find("Login");
        if (loginmain != null)
        {
        login = loginmain.GetComponent<Login>(); // get the script component
        profileLogin = true;
        string shownEmail = login._email;

        if(login._email == null || login._email == string.Empty)
        {
            // The placeholder is only shown; Login keeps the empty email.
            shownEmail = "No email registered";
            registerBut.gameObject.SetActive(true);
            loginBut.gameObject.SetActive(false);
        }
        else
        {
            registerBut.gameObject.SetActive(false);
            loginBut.gameObject.SetActive(true);
        }


		ID.text = "Player ID : " + login.ID;
		emailText.text = "Email : " + shownEmail;

        if(login.consent)
        {
          consentBut.gameObject.SetActive(true);
        }
 
        if(login.sub)
        {
			subText.text = "Subscription expires: " + login.expire;
		}
		else
		{
			subText.text = "No Subscription Found";
		}


        }
        }


	}

        /// <summary>
        /// Adds the email and password to the account already signed in; on success Login._email is
        /// updated so the panel shows it.
        /// </summary>
        public void RegisterEmail()
    {
        string email = _emailin.text;
        string password = _pass.text;

var request = new AddUsernamePasswordRequest
{
 Email = email,
 Password = password
};
PlayFabClientAPI.AddUsernamePassword(request,
    result => {
        login._email = email;
        emailText.text = "Email : " + login._email;
        errorButton.gameObject.SetActive(true);
        _error.text = "Registration Successful";
        },
    error => {
        errorButton.gameObject.SetActive(true);
        _error.text = error.ErrorMessage;
        });
    }

            /// <summary>
            /// Login's gameOn guard keeps the refreshed inventory from loading a scene again once
            /// one has loaded; the emailLogin flag only refreshes sub, expire and credits.
            /// </summary>
            public void Login()
    {
        string email = _emailin.text;
        string password = _pass.text;

var request = new LoginWithEmailAddressRequest
{
 Email = email,
 Password = password,
 TitleId = "YOUR_EMAIL_TITLE_ID"
};
PlayFabClientAPI.LoginWithEmailAddress(request,
    result => {
        login._email = email;
        emailText.text = "Email : " + login._email;
        errorButton.gameObject.SetActive(true);
        _error.text = "Login Successful";
        login.emailLogin = true;
        },
    error => {
        errorButton.gameObject.SetActive(true);
        _error.text = error.ErrorMessage;
        }
        );
    }

    /// <summary>
    /// Hides the message button that both request handlers show.
    /// </summary>
    public void CloseError()
    {
        errorButton.gameObject.SetActive(false);
    }

    public void LoadConsent()
  {
      SceneManager.LoadScene("consent");
  }

		
}
