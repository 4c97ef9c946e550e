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
            float currentAspectRatio = (float)Screen.width / Screen.height;
            float wantedAspectRatio = 16f / 9f;
            // On a 4:3 screen this gives 0.75, a viewport 0.75 high with offset 0.125. Screens
            // wider than 16:9 give a ratio above 1: they are pillarboxed to 1 / ratio wide instead.
            float heightRatio = currentAspectRatio / wantedAspectRatio;
            float widthRatio = Mathf.Min(1f, 1f / heightRatio);
            heightRatio = Mathf.Min(1f, heightRatio);
            float offset = (1f - heightRatio) * 0.5f;
            camera.rect = new Rect((1f - widthRatio) * 0.5f, offset, widthRatio, heightRatio);
        }

        //width < height
        else {
            float currentAspectRatio = (float)Screen.width / Screen.height;
            float wantedAspectRatio = 9f / 16f;
            // Portrait 3:4 (0.75) gives 0.5625 / 0.75 = 0.75 width, centered with offset 0.125.
            // Screens taller than 9:16 give a ratio above 1: they are letterboxed to 1 / ratio high.
            float widthRatio = wantedAspectRatio / currentAspectRatio;
            float heightRatio = Mathf.Min(1f, 1f / widthRatio);
            widthRatio = Mathf.Min(1f, widthRatio);
            float offset = (1f - widthRatio) * 0.5f;
            camera.rect = new Rect(offset, (1f - heightRatio) * 0.5f, widthRatio, heightRatio);

        }

    }
	
}
