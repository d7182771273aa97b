/*
 * Menu button handlers: two load the board scenes, one loads consent and one quits, while the rest
 * show or hide the shop and profile panels by toggling their image objects, which are independent,
 * so both can be open at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class MainMenu : MonoBehaviour {

    public Image shopImage;
	public Image profileImage;

  public void LoadEU()
  {
      SceneManager.LoadScene("euboard");
  }

  public void LoadUS()
  {
   SceneManager.LoadScene("usboard");
  }

/// <summary>
/// Opens the consent scene, as Profile.LoadConsent does.
/// </summary>
public void LoadConsent()
  {
      SceneManager.LoadScene("consent");
  }

	public void LoadShop()
  {
    shopImage.gameObject.SetActive(true);
  }

	  public void LoadProfile()
  {
    profileImage.gameObject.SetActive(true);
  }

	public void CloseShop()
	{
       shopImage.gameObject.SetActive(false);
	}

	  public void CloseProfile()
	{
       profileImage.gameObject.SetActive(false);
	}

    public void Exit()
    {
        Application.Quit();
    }

}
