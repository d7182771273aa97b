using UnityEngine;
using Xunit;

// One test a job of the game, through the scripts as the start joins them.
public class JobTests
{
    [Fact]
    public void SignInReadsThePlayerAndPicksTheFirstScene()
    {
        Game.Start();
        Assert.Equal("mainmenu", Engine.scene);
        Assert.Equal(Game.Player.PlayFabId, Game.Login.ID);
        Assert.Equal(100, Game.Login.credits);
        Assert.False(Game.Login.consent);

        Game.Start("DE");
        Assert.Equal("consent", Engine.scene);
        Assert.True(Game.Login.consent);

        PlayerPrefs.SetInt("consent", 1);
        Game.Start("DE", again: true);
        Assert.Equal("mainmenu", Engine.scene);
    }

    [Fact]
    public void MainMenuOpensBoardsConsentAndPanels()
    {
        Game.Start();
        Game.Tap<MainMenu>(m => m.LoadShop());
        Assert.True(Game.Shown("Shop"));
        Game.Tap<MainMenu>(m => m.CloseShop());
        Assert.False(Game.Shown("Shop"));
        Game.Tap<MainMenu>(m => m.LoadProfile());
        Assert.True(Game.Shown("Profile"));
        Game.Tap<MainMenu>(m => m.CloseProfile());
        Assert.False(Game.Shown("Profile"));

        Game.Tap<MainMenu>(m => m.LoadConsent());
        Assert.Equal("consent", Engine.scene);
        Game.Tap<Consent>(c => c.ConsentPA());
        Game.Tap<MainMenu>(m => m.LoadEU());
        Assert.Equal("euboard", Engine.scene);
        Assert.True(Game.Find<AdBanner>().eufindGame);

        Game.Start(again: true);
        Game.Tap<MainMenu>(m => m.LoadUS());
        Assert.Equal("usboard", Engine.scene);
        Assert.True(Game.Find<AdBanner>().usfindGame);

        Game.Start(again: true);
        Game.Tap<MainMenu>(m => m.Exit());
        Assert.True(Application.quitRequested);
    }
}
