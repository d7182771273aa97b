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
}
