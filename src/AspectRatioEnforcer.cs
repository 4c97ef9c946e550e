using UnityEngine;

[ExecuteInEditMode]
public class AspectRatioEnforcer : MonoBehaviour {

    Camera camera;

	void Start () {
        camera = GetComponent<Camera>();
	}

    /// <summary>
    /// Letterboxes or pillarboxes so the viewport stays 16:9 in landscape and 9:16 in portrait.
    /// </summary>
    void Update() {

        //width > height
        if(Screen.width > Screen.height) {
            float currentAspectRatio = (float)Screen.width / (float)Screen.height;
            float wantedAspectRatio = 16f / 9f;
            // On a 4:3 screen this gives 0.75, a viewport 0.75 high with offset 0.125. Screens
            // wider than 16:9 give a ratio above 1 and a negative offset.
            float heightRatio = currentAspectRatio / wantedAspectRatio;
            float offset = (1f - heightRatio) * 0.5f;
            camera.rect = new Rect(0f, offset, 1f, heightRatio);
        }

        //width < height
        else {
            float currentAspectRatio = (float)Screen.width / (float)Screen.height;
            float wantedAspectRatio = 9f / 16f;
            // Portrait 3:4 (0.75) gives 0.5625 / 0.75 = 0.75 width, centered with offset 0.125.
            float widthRatio = wantedAspectRatio / currentAspectRatio;
            float offset = (1f - widthRatio) * 0.5f;
            camera.rect = new Rect(offset, 0f, widthRatio, 1f);

        }

    }
	
}
