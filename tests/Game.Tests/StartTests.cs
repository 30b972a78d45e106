/*
 * Boots the game from the splash to the main menu, then starts a quick game. It checks the galaxy
 * has over 200 stars, the first star is the current one, and the ship is a Cube.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheSplashReachesTheMenuAndAQuickGameReachesTheGalaxy()
    {
        Game.Start();
        Assert.Equal("2_MainMenu", Application.loadedLevelName);
        Assert.Contains("[QuickGame]", Game.Screen);

        Game.Type("press QuickGame", "wait 3");

        Assert.Equal("6_GameScene", Application.loadedLevelName);
        Assert.True(GalaxyView.Instance.Stars.Count > 200);
        Assert.Same(GalaxyView.Instance.Stars[0], GameplayManager.Instance.Player.CurrentStar);
        Assert.Equal(SpaceShipType.Cube, GameplayManager.Instance.Player.SpaceShip.Type);
        Assert.Empty(Engine.Errors);
    }
}
