/*
 * Shows the RateBox prompt from PaperPlaneTools when a camera pan ends after arrival at a new
 * flag. Even then it shows only if the visited flag count equals allFlags.Length - 1 and the total
 * number of completed areas is a multiple of 3, zero included. The pending flag is cleared at the
 * end of every pan, whether or not anything was shown.
 */
using UnityEngine;
using PaperPlaneTools;

public class Rater : MonoBehaviour {
    bool showRateDialog = false;
    // Use this for initialization
	void Start () {

        Game.OnCameraPan += OnCameraPan;
        Game.OnArrive += OnArrive;
	}

    void OnArrive(Flag flag, bool isNewFlag) {
        if (isNewFlag) {
            showRateDialog = true;
        }
    }

    void OnCameraPan(bool start) {
        if (!start) {
            if (showRateDialog) {
                // Totals of 0, 3, 6 and so on qualify; 4 does not.
                bool showRateBoxSmall = Settings.GetTotalCompletedAreas() % 3 == 0;

                if (World.instance.visitedFlags == World.instance.allFlags.Length - 1) {
                    if (showRateBoxSmall) {
                        RateBox.Instance.Show();
                    }
                }
            }

            showRateDialog = false;
        }
    }
    
    void OnDisable() {
        Game.OnCameraPan -= OnCameraPan;
        Game.OnArrive -= OnArrive;
    }
}
