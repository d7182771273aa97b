/*
 * Each test boots the game with Game.Start, drives it by taps and frame steps, then checks the
 * scene name, the Login fields, the server account, PlayerPrefs and the MobileAds.shown log. A
 * start with again: true keeps PlayerPrefs and the server account, so a test can check what lasts
 * across a restart. The server, ad and engine state is static and shared, which is why the
 * assembly turns off parallel test runs. Setting fill to false makes ad loads fail, and
 * Store.takesPayment decides whether a purchase goes through.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// One test a job of the game, through the scripts as the start joins them, then the branches the
// ads rest on.
public class GameTests
{
    /// <summary>
    /// Three boots cover the three first scenes: a new player with no country, a new player from
    /// DE, and the same DE device once a choice is saved.
    /// </summary>
    [Fact]
    public void SignInReadsThePlayerAndPicksTheFirstScene()
    {
        Game.Start();
        Assert.Equal("mainmenu", Engine.scene);
        Assert.Equal(Game.Player.PlayFabId, Game.Login.ID);
        Assert.Equal(100, Game.Login.credits);
        Assert.False(Game.Login.consent);

        // Without again, PlayerPrefs and the server are wiped, so this DE player has no stored
        // choice and must see the consent scene.
        Game.Start("DE");
        Assert.Equal("consent", Engine.scene);
        Assert.True(Game.Login.consent);

        // A start with again keeps PlayerPrefs, so this saved choice makes the boot skip the
        // consent scene.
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
        // Answering consent leads back to the main menu, which the next tap needs to find.
        Game.Tap<Consent>(c => c.ConsentPA());
        Game.Tap<MainMenu>(m => m.LoadEU());
        Assert.Equal("euboard", Engine.scene);
        Assert.True(Game.Find<AdBanner>().eufindGame);

        // Each restart returns to the main menu so the next board can be opened from it.
        Game.Start(again: true);
        Game.Tap<MainMenu>(m => m.LoadUS());
        Assert.Equal("usboard", Engine.scene);
        Assert.True(Game.Find<AdBanner>().usfindGame);

        Game.Start(again: true);
        Game.Tap<MainMenu>(m => m.Exit());
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ConsentChoiceIsStoredRecordedAndAppliedToLaterAds()
    {
        Game.Start("DE");
        Game.Tap<Consent>(c => c.ConsentPA());
        Assert.Equal(1, PlayerPrefs.GetInt("consent"));
        // The choice is kept in two places: PlayerPrefs on the device and the EU statistic on the
        // account.
        Assert.Equal(1, Game.Player.Statistics["EU"]);
        Game.Tap<MainMenu>(m => m.LoadConsent());
        Game.Tap<Consent>(c => c.ConsentNPA());
        Assert.Equal("mainmenu", Engine.scene);
        Assert.Equal(2, PlayerPrefs.GetInt("consent"));
        Assert.Equal(2, Game.Player.Statistics["EU"]);
        Assert.Equal(2, Game.Find<AdBanner>().consent);

        // With choice 2, the last ad line after ShowInter is a non-personalised banner.
        Game.Tap<AdBanner>(a => a.ShowInter());
        Assert.Equal("[ads] banner shown (non-personalised)", Game.LastAd);
        Game.Start("DE", again: true);
        Assert.Equal("mainmenu", Engine.scene);
        // After the restart the log holds one non-personalised banner line, so choice 2 is read
        // back from PlayerPrefs at boot.
        Assert.Equal(new[] { "[ads] banner shown (non-personalised)" }, MobileAds.shown);
    }

    [Fact]
    public void ProfileShowsPlayerEmailConsentAndSubscription()
    {
        Game.Start("DE");
        Game.Tap<Consent>(c => c.ConsentPA());
        Game.Tap<MainMenu>(m => m.LoadProfile());
        Assert.Equal("Player ID : " + Game.Login.ID, Game.Text("PlayerID"));
        Assert.Equal("Email : No email registered", Game.Text("Email"));
        Assert.True(Game.Shown("RegisterButton"));
        Assert.False(Game.Shown("LoginButton"));
        Assert.True(Game.Shown("ConsentButton"));
        Assert.Equal("No Subscription Found", Game.Text("Subscription"));
        Game.Tap<MainMenu>(m => m.LoadConsent());
        Game.Tap<Consent>(c => c.ConsentPA());
        Game.Tap<MainMenu>(m => m.LoadProfile());
        Assert.True(Game.Shown("RegisterButton"));
        Assert.False(Game.Shown("LoginButton"));

        // The email is set straight on the account, and a sub30 is bought, before the restart
        // makes Login read both again.
        Game.Player.Email = "ann@example.com";
        Store.takesPayment = true;
        Game.Tap<MainMenu>(m => m.LoadShop());
        Game.Tap<IAP>(shop => shop.BuySub30());
        Game.Start(again: true);
        Game.Tap<MainMenu>(m => m.LoadProfile());
        Assert.Equal("Email : ann@example.com", Game.Text("Email"));
        Assert.False(Game.Shown("RegisterButton"));
        Assert.True(Game.Shown("LoginButton"));
        Assert.False(Game.Shown("ConsentButton"));
        // The shown expiry comes from the first inventory item's Expiration.
        Assert.Equal("Subscription expires: " + Game.Player.Items[0].Expiration, Game.Text("Subscription"));
    }

    [Fact]
    public void RegisterEmailLinksItToTheAccount()
    {
        Game.Start();
        Game.Tap<MainMenu>(m => m.LoadProfile());
        Game.Find<Profile>()._emailin.text = "ann@example.com";
        Game.Find<Profile>()._pass.text = "secret1";
        Game.Tap<Profile>(p => p.RegisterEmail());
        Assert.Equal("ann@example.com", Game.Player.Email);
        Assert.Equal("Email : ann@example.com", Game.Text("Email"));
        Assert.Equal("Registration Successful", Game.Text("Error"));
        Game.Tap<Profile>(p => p.CloseError());
        Assert.False(Game.Shown("ErrorPanel"));

        // An empty address is rejected, and the email already linked is left as it was.
        Game.Find<Profile>()._emailin.text = "";
        Game.Tap<Profile>(p => p.RegisterEmail());
        Assert.Equal("Email address is not valid", Game.Text("Error"));
        Assert.Equal("ann@example.com", Game.Player.Email);
    }

    [Fact]
    public void EmailLoginReadsTheInventoryAgain()
    {
        Game.Start();
        Game.Player.Email = "ann@example.com";
        Game.Player.Password = "secret1";
        Game.Player.VirtualCurrency["CR"] = 250;
        Game.Tap<MainMenu>(m => m.LoadProfile());
        Game.Find<Profile>()._emailin.text = "ann@example.com";
        // A wrong password gives the error text and does not sign in.
        Game.Find<Profile>()._pass.text = "secret2";
        Game.Tap<Profile>(p => p.Login());
        Assert.Equal("Invalid email address or password", Game.Text("Error"));
        Game.Find<Profile>()._pass.text = "secret1";
        // This call is made directly, not through Tap, so no frames run. Credits stay at 100 until
        // one frame passes, then read the account's 250 CR.
        Game.Find<Profile>().Login();
        Assert.Equal("Login Successful", Game.Text("Error"));
        Assert.Equal(100, Game.Login.credits);
        Game.Frames(1);
        Assert.Equal(250, Game.Login.credits);
    }

    [Fact]
    public void BannerIsShownRecordedAndRemovedWhilePaused()
    {
        Game.Start();
        Assert.Equal(new[] { "[ads] banner shown" }, MobileAds.shown);
        Assert.Equal(1, Game.Player.Statistics["TopMob"]);
        // Pausing takes the banner away. After resuming it is still gone at 1.5 s and back by 2.5
        // s, so it returns within that window. Wait truncates seconds to whole frames.
        Engine.Pause(true);
        Assert.Equal("[ads] banner removed", Game.LastAd);
        Engine.Pause(false);
        Game.Wait(1.5);
        Assert.Equal("[ads] banner removed", Game.LastAd);
        Game.Wait(1);
        Assert.Equal("[ads] banner shown", Game.LastAd);
    }

    [Fact]
    public void InterstitialResetsTheClickCountAndComesBackWithTheBanner()
    {
        Game.Start();
        Game.Tap<MainMenu>(m => m.LoadEU());
        Game.Find<EUgame>().clickCount = 12;
        Game.Tap<AdBanner>(a => a.ShowInter());
        Assert.Equal(0, Game.Find<EUgame>().clickCount);
        // Skip(1) drops the banner shown at boot, leaving the interstitial wrapped in a banner
        // removal and a banner return.
        Assert.Equal(new[] { "[ads] banner removed", "[ads] interstitial shown", "[ads] banner shown" }, MobileAds.shown.Skip(1));
        Assert.Equal(1, Game.Player.Statistics["Insta"]);
        Game.Tap<AdBanner>(a => a.ShowInter());
        // A second interstitial is also shown, because the first one set the click count back to
        // 0.
        Assert.Equal(2, MobileAds.shown.Count(line => line == "[ads] interstitial shown"));
    }

    [Fact]
    public void WatchedVideoGivesTenMinutesOfFreePlay()
    {
        Game.Start();
        Game.Tap<MainMenu>(m => m.LoadUS());
        Game.Tap<AdBanner>(a => a.ShowVid());
        var board = Game.Find<USgame>();
        Assert.Equal("10 minutes free awarded. Completing Ads will award 30 minutes free", board.creditBalanceText.text);
        Assert.Equal(1, Game.Player.Statistics["Vid"]);
        Assert.True(board.freePlay);
        // Free play lasts at 598 s and has ended by 601 s, which brackets the ten-minute (600 s)
        // award.
        Game.Wait(598);
        Assert.True(board.freePlay);
        Game.Wait(3);
        Assert.False(board.freePlay);
    }

    [Fact]
    public void ShopShowsTheStorePrices()
    {
        Game.Start();
        Game.Tap<MainMenu>(m => m.LoadShop());
        // The exact text is asserted, including the double space in the Sub1 label.
        Assert.Equal("1 day without ads -  $0.99", Game.Text("Sub1"));
        Assert.Equal("2 days without ads - $1.49", Game.Text("Sub2"));
        Assert.Equal("7 days without ads - $2.99", Game.Text("Sub7"));
        Assert.Equal("30 days without ads - $7.99", Game.Text("Sub30"));
    }

    [Fact]
    public void PaidSubscriptionIsValidatedGrantedAndEndsTheAds()
    {
        Game.Start();
        Game.Tap<MainMenu>(m => m.LoadShop());
        // Start sets takesPayment to false, so this purchase grants no item and no subscription.
        Game.Tap<IAP>(shop => shop.BuySub1());
        Assert.Empty(Game.Player.Items);
        Assert.False(Game.Login.sub);

        Store.takesPayment = true;
        // Login started with 100 credits. Ending at 40 shows that the account was read again after
        // the grant.
        Game.Player.VirtualCurrency["CR"] = 40;
        Game.Tap<IAP>(shop => shop.BuySub7());
        var item = Assert.Single(Game.Player.Items);
        Assert.Equal("sub7", item.ItemId);
        // The expiry falls between 6.9 and 7 days from now, which leaves room for the time the
        // test takes to run.
        Assert.InRange(item.Expiration.Value, DateTime.UtcNow.AddDays(6.9), DateTime.UtcNow.AddDays(7));
        Assert.True(Game.Login.sub);
        Assert.True(Game.Login.noAds);
        Assert.Equal(40, Game.Login.credits);
        Assert.Equal("[ads] banner removed", Game.LastAd);
    }

    [Fact]
    public void InterstitialMissingOrNotForAdFreePlayersSetsTheClickCount()
    {
        Game.Start(fill: false);
        Game.Tap<MainMenu>(m => m.LoadEU());
        var board = Game.Find<EUgame>();
        // With no fill the interstitial fails, and the board's click count becomes 13. After
        // Continue, a second failure sets it to 6.
        Game.Tap<AdBanner>(a => a.ShowInter());
        Assert.Equal(13, board.clickCount);
        board.Continue();
        Game.Tap<AdBanner>(a => a.ShowInter());
        Assert.Equal(6, board.clickCount);

        MobileAds.fill = true;
        // Waiting 31 s passes the 29 to 31 s reload window shown in the banner test, so the ads
        // load with fill restored.
        Game.Wait(31);
        Game.Login.noAds = true;
        // An ad-free player gets no interstitial, and the click count stays at 6.
        Game.Tap<AdBanner>(a => a.ShowInter());
        Assert.Equal(6, board.clickCount);
        Assert.DoesNotContain("[ads] interstitial shown", MobileAds.shown);
    }

    [Fact]
    public void VideoMissingOrLeftThroughAndEachAwardRestartsFreePlay()
    {
        Game.Start(fill: false);
        Game.Tap<MainMenu>(m => m.LoadEU());
        var board = Game.Find<EUgame>();
        Game.Tap<AdBanner>(a => a.ShowVid());
        Assert.StartsWith("No Ads Available", board.creditBalanceText.text);
        Assert.False(board.freePlay);

        MobileAds.fill = true;
        Game.Wait(31);
        // tapThrough makes the video give the 30-minute award instead of 10 minutes.
        MobileAds.tapThrough = true;
        Game.Tap<AdBanner>(a => a.ShowVid());
        Assert.Equal("30 minutes free awarded", board.creditBalanceText.text);
        Assert.Equal(1, Game.Player.Statistics["Vid"]);
        Game.Wait(300);
        MobileAds.tapThrough = false;
        // This award comes 300 s into the 30-minute window. Free play still ends between 598 and
        // 601 s later, so the new award restarts the timer rather than adding to it.
        Game.Tap<AdBanner>(a => a.ShowVid());
        Game.Wait(598);
        Assert.True(board.freePlay);
        Game.Wait(3);
        Assert.False(board.freePlay);
    }

    [Fact]
    public void BannerComesBackAfterAFailedLoadAndNotForAdFreePlayers()
    {
        Game.Start(fill: false);
        MobileAds.fill = true;
        // The failed boot load is retried after a delay: the log is still empty at 29 s and holds
        // a banner by 31 s.
        Game.Wait(29);
        Assert.Empty(MobileAds.shown);
        Game.Wait(2);
        Assert.Equal(new[] { "[ads] banner shown" }, MobileAds.shown);

        Store.takesPayment = true;
        Game.Tap<MainMenu>(m => m.LoadShop());
        Game.Tap<IAP>(shop => shop.BuySub2());
        Game.Start(again: true);
        Assert.True(Game.Login.sub);
        Assert.True(Game.Login.noAds);
        // Login.expire holds the item's Expiration as text, read back at the restart.
        Assert.Equal(Game.Player.Items[0].Expiration.ToString(), Game.Login.expire);
        // The log after the restart holds one banner shown and then removed, once the stored
        // subscription is found.
        Assert.Equal(new[] { "[ads] banner shown", "[ads] banner removed" }, MobileAds.shown);
    }
}
