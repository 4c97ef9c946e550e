/*
 * Fades a splash overlay off and then back on, loads the terrain scene for the last saved area,
 * and removes itself once the terrainDefaults scene arrives. Animate runs the fades and then calls
 * Setup. Setup turns the saved seed into an area type, and LoadTerrainScene maps that type to a
 * build index. The object is kept across the load so its sceneLoaded handler can still run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//Loads the first scene and displays our logo before moving to next level
public class Loader : MonoBehaviour
{
    public Image astronautImage;

    public Text aGameByText;

    public Image overlayImage;

    // Start is called before the first frame update
    void Start()
    {
        // The overlay starts fully opaque, where the first fade step takes it from, so the logo
        // fades in without a flash.
        overlayImage.color = new Color(overlayImage.color.r, overlayImage.color.g, overlayImage.color.b, 1);
        StartCoroutine(Animate());
    }
    IEnumerator Animate()
    {
        yield return 0;
        float a = 0;
        while (a < 1)
        {
            // At 1.6 per second each fade takes about 0.63 seconds, and the eased value t sets how
            // transparent the overlay is.
            a = Mathf.Clamp01(a + Time.deltaTime * 1.6f);
            float t = EasingCurves.easeInOutQuad(0f, 1f, a);
            overlayImage.color = new Color(overlayImage.color.r, overlayImage.color.g, overlayImage.color.b, 1f - t);
            yield return 0;
        }
        yield return new WaitForSeconds(2f);
        // Runs a from 1 back to 0, which makes the overlay opaque again before the scene changes.
        while (a > 0)
        {
            a = Mathf.Clamp01(a - Time.deltaTime * 1.6f);
            float t = EasingCurves.easeInOutQuad(0f, 1f, a);
            overlayImage.color = new Color(overlayImage.color.r, overlayImage.color.g, overlayImage.color.b, 1f - t);
            yield return 1;
        }
        Setup();
    }
    void Setup()
    {
        // Kept alive through the scene change so SceneLoaded can destroy it afterwards.
        DontDestroyOnLoad(gameObject);
        int seed = Settings.GetLastLoadedAreaSeed();
        int[] coords = Moon.SeedToCoordinate(seed);
        int type = Moon.CoordinatesToArea(coords[0], coords[1]);
        Debug.Log("Saved terrain type: " + type );
        LoadTerrainScene(type);
        // Subscribing after LoadScene still catches the load, because the scene change takes
        // effect on a later frame.
        SceneManager.sceneLoaded += SceneLoaded;

    }
    public static void LoadTerrainScene(int type)
    {
        // Shifts the area type into the range of build indices used for terrain scenes.
        type += 4;

        //0 => 4 !! 4 => 8
        if (Application.CanStreamedLevelBeLoaded(type))
        {
            Debug.Log("Loading terrain scene " + (type-4) + " with Scene indexer " + type);
            SceneManager.LoadScene(type);
        }
        else
        {
            Debug.Log("Scene index exceeds build settings. Quitting app.");
            // When no scene exists at that index, the app quits instead of loading; in the editor
            // Application.Quit has no effect.
            Application.Quit();
        }
    }

    void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.name == "terrainDefaults")
        {
            // The loader destroys itself here, and OnDisable then drops the subscription.
            Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneLoaded;
    }

}
