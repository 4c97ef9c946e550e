/*
 * A fresh player with no save fades out its logo overlay within two seconds, then loads the scene
 * for saved terrain type -1 and reaches a flag without errors.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void LogoFadesThenTheSavedAreasTerrainSceneLoads()
    {
        using (GameRun run = new GameRun())
        {
            UnityEngine.UI.Image overlay = GameRun.Find<Loader>().overlayImage;
            Assert.True(run.Until(() => overlay.color.a < 0.05f, 2f), "the logo never showed");
            Assert.True(run.Until(() => GameRun.Find<TerrainLoader>() != null, 6f));
            Assert.Equal("Terrain -1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains("Saved terrain type: -1", run.log);
            run.ToFirstFlag();
            Assert.Empty(Engine.Errors);
        }
    }
}
