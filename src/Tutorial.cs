/*
 * Decides when tutorial dialogs appear by listening to Game events, which are subscribed in Start
 * and removed in OnDisable. The drag hint shows on the first level after unpausing, at most twice
 * per component. The game-over hint shows on the next reset while its shown count is below two.
 * The end of a camera pan picks at most one of the welcome, endgame or flag dialogs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour {

    bool showDragTutorial = true;
    bool firstLevel;
    bool lastLevel;
    bool showFlagTutorial;
    bool showGameOverTutorial;
    bool levelCompleted;
    int countDragtutorial;

	// Use this for initialization
	void Start () {
        // The first level's seed is the tutorial area, and the last entry of PATH_LEVEL_SEEDS is the
        // final level.
        firstLevel = Settings.GetLastLoadedAreaSeed() == Settings.FIRST_LEVEL_SEED;
        lastLevel = Settings.GetLastLoadedAreaSeed() == Settings.PATH_LEVEL_SEEDS[Settings.PATH_LEVEL_SEEDS.Length - 1];

        Game.OnCameraPan += OnCameraPan;
        Game.OnGameOver += OnGameOver;
        Game.OnPause += OnPaused;
        Game.OnCompleteLevel += OnCompleteLevel;
        Game.OnReset += OnReset;

        // The flag hint is for the second area on a path: exactly one area completed, and not the
        // tutorial level.
        showFlagTutorial =  Settings.GetAreasCompletedOnPath() == 1 && !firstLevel;
	}

    void OnReset(bool userReset){
        if(showGameOverTutorial){
            if(Settings.GetGameOverTutorialShownCount() < 2){
                Settings.ShowGameOverTutorial();
                Dialog.instance.ShowDialog(Dialog.TYPE.TUTORIAL_TIME1);
            }
            showGameOverTutorial = false;
        }

        // time to show drag dialog
        showDragTutorial = true;
    }

    void OnGameOver(){
        showGameOverTutorial = true;
    }

    void OnCompleteLevel(Flag flag, bool unlockNewArea){
        levelCompleted = true;
    }

    void OnPaused(bool paused){
        if(!paused && showDragTutorial && firstLevel){
            if(countDragtutorial < 2){
                StopAllCoroutines();
                StartCoroutine(DragInstruction());
            }
        }
    }

    IEnumerator DragInstruction(){
        yield return new WaitForSeconds(1.2f); // wait for camera to start moving
        // Waits until the state is PLAYING, so the dialog never shows during a pan or a pause; the
        // counter goes up only once the dialog has shown.
        yield return new WaitWhile(()=>{return Game.instance.state != Game.State.PLAYING;});
        Dialog.instance.ShowDialog(Dialog.TYPE.TUTORIAL_STEER);
        countDragtutorial++;
    }

    void OnCameraPan(bool start){

        if(start){
            return;
        }

        // The branches are checked in order, so a completed level's dialog takes priority over the
        // flag hint; each branch clears its own flag so the dialog shows once.
        if(levelCompleted && firstLevel && !Settings.GetFullMoonUnlocked()){
            Dialog.instance.ShowDialog(Dialog.TYPE.WELCOME1);
            levelCompleted = false;
        } else if (levelCompleted && lastLevel){
            Dialog.instance.ShowDialog(Dialog.TYPE.ENDGAME_1);
            levelCompleted = false;
        } else if (showFlagTutorial) {
            // wait for camera transition. Wait until movement is stopped
            Dialog.instance.ShowDialog(Dialog.TYPE.TUTORIAL_FLAG_1);
            showFlagTutorial = false;
        }
    }

    void OnDisable(){
        Game.OnCameraPan -= OnCameraPan;
        Game.OnGameOver -= OnGameOver;
        Game.OnPause -= OnPaused;
        Game.OnCompleteLevel -= OnCompleteLevel;
        Game.OnReset -= OnReset;
    }
}
