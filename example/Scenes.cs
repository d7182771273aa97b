// The engine's part of the game: the objects of each scene that the scripts look up, as the
// editor would have laid them out. The start and the tests build the game through this.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Registers the scenes and builds the first one, with the persistent "Login" and "Ads".
    public static void Boot()
    {
        Engine.scenes["consent"] = () => new GameObject("Consent").AddComponent<Consent>();
        Engine.scenes["mainmenu"] = MainMenuScene;
        Engine.scenes["euboard"] = () => new GameObject("SREUGame").AddComponent<EUgame>().creditBalanceText = Label("CreditBalance", null);
        Engine.scenes["usboard"] = () => new GameObject("SRUSGame").AddComponent<USgame>().creditBalanceText = Label("CreditBalance", null);
        new GameObject("Login").AddComponent<Login>();
        new GameObject("Ads").AddComponent<AdBanner>();
    }

    static void MainMenuScene()
    {
        var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.shopImage = Panel("Shop");
        menu.profileImage = Panel("Profile");

        var shop = menu.shopImage.gameObject.AddComponent<IAP>();
        shop._description = new[] { Label("Sub1", shop.gameObject), Label("Sub2", shop.gameObject), Label("Sub7", shop.gameObject), Label("Sub30", shop.gameObject) };

        var panel = menu.profileImage.gameObject;
        var profile = panel.AddComponent<Profile>();
        profile.ID = Label("PlayerID", panel);
        profile.emailText = Label("Email", panel);
        profile._emailin = Label("EmailInput", panel);
        profile._pass = Label("PasswordInput", panel);
        profile.subText = Label("Subscription", panel);
        profile.registerBut = ButtonAt("RegisterButton", panel, true);
        profile.loginBut = ButtonAt("LoginButton", panel, true);
        profile.consentBut = ButtonAt("ConsentButton", panel, false);
        profile.errorButton = ButtonAt("ErrorPanel", panel, false);
        profile._error = Label("Error", profile.errorButton.gameObject);
    }

    static Image Panel(string name)
    {
        var panel = new GameObject(name);
        panel.SetActive(false);
        return panel.AddComponent<Image>();
    }

    static Text Label(string name, GameObject parent)
    {
        return new GameObject(name, parent).AddComponent<Text>();
    }

    static Button ButtonAt(string name, GameObject parent, bool shown)
    {
        var button = new GameObject(name, parent);
        button.SetActive(shown);
        return button.AddComponent<Button>();
    }
}
