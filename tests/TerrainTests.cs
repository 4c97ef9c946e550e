/*
 * Restarts the game on a saved area and follows the load end to end. The loading canvas shows the
 * area's text and type image, then the generating message appears while the progress bar moves in
 * eighths. Next a World terrain on the terrain layer appears with real height. Finally the Main
 * scene takes over with the World, its gates and rocks still present, and no engine errors are
 * logged.
 */
using MapMagic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TerrainTests
{
    [Fact]
    public void SavedAreaIsGeneratedBehindTheLoadingScreenThenWorldAndMainLoad()
    {
        using (GameRun run = new GameRun())
        {
            // The area is saved before the restart so that the restarted run loads it rather than
            // a default.
            GameRun.SaveArea(345355);
            run.Restart();
            Assert.True(run.Until(() => LoadingCanvas.instance != null, 8f));
            LoadingCanvas loading = LoadingCanvas.instance;
            Assert.Equal("N 015°\nE 005°", loading.seedText.text);
            Assert.Equal("type_02", loading.typeImage.sprite.name);
            GameObject message = GameRun.Find<GeneratingTerrainMessage>().transform.GetChild(0).gameObject;
            Assert.True(run.Until(() => message.activeSelf, 1f), "the generating message never showed");
            // Both waits get only a second each, so the message must be both active and visible on
            // screen before the terrain replaces it.
            Assert.True(run.Until(() => run.ScreenShows("Generating Text: Generating terrain"), 1f), "the terrain was applied before the message was seen");
            // The bar must sit on a step k/8 offset by 0.05, within 0.001: a fill of 0.2 gives
            // (0.2+0.05)*8 = 2, step 2, while 0.3 gives 2.8 and fails.
            float steps = (loading.progressBar.fillAmount + 0.05f) * 8f;
            Assert.True(Mathf.Abs(steps - Mathf.Round(steps)) < 0.001f && steps >= 0f && steps <= 8f, "the progress bar is not on its steps");

            Assert.True(run.Until(() => World.instance != null, 5f));
            Terrain terrain = World.instance.GetComponent<Terrain>();
            Assert.NotNull(terrain);
            Assert.Equal(World.TERRAIN_LAYER, terrain.gameObject.layer);
            Assert.True(terrain.terrainData.bounds.size.y > 10f, "the waves made no hills");
            // By the time the World exists the generating message must be hidden again.
            Assert.False(message.activeSelf);
            Assert.True(run.Until(() => Game.instance != null, 2f));
            Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(loading.gameObject.activeSelf);
            // Checked after the scene switch to Main, so the World must survive the terrain scene
            // being unloaded.
            Assert.True(World.instance != null, "the terrain with its World was dropped with the terrain scene");
            Assert.NotEmpty(GameRun.Find<Terrain>().GetComponentsInChildren<Gate>());
            Assert.NotEmpty(GameRun.Find<Terrain>().GetComponentsInChildren<Rock>());
            run.ToFirstFlag();
            Assert.Empty(Engine.Errors);
        }
    }
}
