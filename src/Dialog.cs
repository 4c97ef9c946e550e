/*
 * Shows one modal dialog at a time over the UI. ShowDialog records the type, picks text indices
 * and visible buttons through a SetupDialog overload, and starts FadeRoutine, which unfolds the
 * panel, darkens the background and then types the message in with WriteText. The button handlers
 * branch on the recorded type to purchase, load, erase, chain to the next dialog or fade out.
 * Game.instance.ShowDialog is switched on when a dialog opens and off on most closing paths.
 * StopAllCoroutines before a new dialog keeps an older fade or typing routine from overwriting the
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    /// <summary>
    /// Set by the first Dialog to run Start. Later instances leave it unchanged.
    /// </summary>
    public static Dialog instance;

    /// <summary>
    /// Each value picks one layout in ShowDialog and one behaviour in the button handlers.
    /// TUTORIAL_ENERGY has no case in ShowDialog, so showing it keeps the previous dialog's text
    /// and buttons.
    /// </summary>
    public enum TYPE
    {
        EXIT_LEVEL,
        RATE_GAME,
        ERASE,
        PURCHASE,
        WELCOME1,
        WELCOME2,


        TUTORIAL_STEER,
        TUTORIAL_JUMP1,
        TUTORIAL_JUMP2,
        TUTORIAL_ENERGY,
        TUTORIAL_FLAG_1,
        TUTORIAL_FLAG_2,
        RESET_FLAG,
        TUTORIAL_TIME1,
        TUTORIAL_TIME2,


        AREA_CURRENT,
        AREA_OUT_OF_REACH,
        AREA_LOCKED,
        LOCKED_TO_FIRST,
        THANK_YOU,
        DEBUG,
        PLEASE_WAIT,
        PURCHASE_OR_RESTORE,
        ENDGAME_1,
        ENDGAME_2,
        ENDGAME_3
    }

    public Text dialogText;
    public Button button1;
    public Button button2;
    public Button button3;
    public Transform dialogParent;
    public Image backgroundImage;
    public UIVideo uiVideo;

    /// <summary>
    /// Open size of the panel, read in Start. FadeRoutine animates between this and a flattened
    /// copy.
    /// </summary>
    private Vector3 defaultScale;
    private TYPE currentDialogType;
    /// <summary>
    /// Graphics that FadeRoutine switches off at the start of each fade and back on at its end.
    /// </summary>
    private List<MaskableGraphic> allUIElements = new List<MaskableGraphic>();

    void Start ()
    {
        if(instance == null)
        {
            instance = this;
        }
        defaultScale = dialogParent.localScale;
        // Panel and background start hidden. FadeRoutine activates them on fade-in.
        dialogParent.gameObject.SetActive(false);
        backgroundImage.gameObject.SetActive(false);

        //All this is so it can disable all UI elements except the dialog
        MaskableGraphic[] graphics = GetComponentsInChildren<MaskableGraphic>(true);
        // Inactive children are included, so graphics under hidden objects are still collected.
        // Only a graphic on dialogParent itself is left out, not those on its children.
        foreach (MaskableGraphic graphic in graphics)
        {
            if(graphic.transform != dialogParent)
            {
                allUIElements.Add(graphic);
            }
        }

        // Video starts off. Only the SetupDialog overload that takes a file name turns it on.
        uiVideo.DisableVideo();
    }


    /// <summary>
    /// The fade starts before the text is set below, but WriteText reads dialogText only after the
    /// fade ends, so it types the text chosen here.
    /// </summary>
    public void ShowDialog(TYPE dialogType)
    {
        Debug.Log("Show dialog " + dialogType);
        // Moving to the last sibling draws this dialog above the other children of the same
        // parent.
        transform.SetAsLastSibling();
        Game.instance.ShowDialog(true);
        // Cancels any fade or typing routine from an earlier dialog so it can't hide or retype
        // this one.
        StopAllCoroutines();
        StartCoroutine(FadeRoutine(true));

        currentDialogType = dialogType;
        // The integers are indices for Language.GetText. The first is the message, and the rest
        // label buttons in the order the chosen overload assigns them.
        switch(currentDialogType)
        {
            case TYPE.EXIT_LEVEL:
                SetupDialog(0, 1, 2);
                break;
            case TYPE.RATE_GAME:
                SetupDialog(6, 7, 8, 9);
                break;
            case TYPE.ERASE:
                SetupDialog(3, 4, 2);
                break;
            case TYPE.WELCOME1:
                SetupDialog(22, 25, 24);
                break;
            case TYPE.WELCOME2:
                SetupDialog(23, 21, 25);
                break;
            case TYPE.TUTORIAL_STEER:
                SetupDialog(13, 21, "tutorial-steer");
                break;
            case TYPE.TUTORIAL_TIME1:
                SetupDialog(17, 21);
                break;
            case TYPE.TUTORIAL_TIME2:
                SetupDialog(18, 21);
                break;
            case TYPE.TUTORIAL_JUMP1:
                SetupDialog(14, 21, "tutorial-jump");
                break;
            case TYPE.TUTORIAL_JUMP2:
                SetupDialog(15, 21);
                break;
            case TYPE.TUTORIAL_FLAG_1:
                SetupDialog(19, 21);
                break;
            case TYPE.TUTORIAL_FLAG_2:
                SetupDialog(36, 21);
                break;
            case TYPE.LOCKED_TO_FIRST:
                SetupDialog(28, 21);
                break;
            case TYPE.PURCHASE:
                SetupDialog(10, 11, 2);
                break;
            case TYPE.PURCHASE_OR_RESTORE:
                SetupDialog(10, 25, 23, 2);
                break;
            case TYPE.RESET_FLAG:
                SetupDialog(26, 27, 2);
                break;
            case TYPE.AREA_LOCKED:
                SetupDialog(31, 25, 24);
                break;
            case TYPE.AREA_CURRENT:
                SetupDialog(29, 21);
                break;
            case TYPE.AREA_OUT_OF_REACH:
                SetupDialog(30, 21);
                break;
            case TYPE.THANK_YOU:
                SetupDialog(32, 21);
                break;
            case TYPE.DEBUG:
                SetupDialog(33, 34, 35, 5);
                break;
            case TYPE.PLEASE_WAIT:
                SetupDialog(12);
                break;
            case TYPE.ENDGAME_1:
                SetupDialog(37, 21);
                break;
            case TYPE.ENDGAME_2:
                SetupDialog(38, 21);
                break;
            case TYPE.ENDGAME_3:
                SetupDialog(39, 21);
                break;
        }
    }

    /// <summary>
    /// Uses the one-button layout with a literal message, but does not fade in, turn on dialog mode
    /// or change currentDialogType, so button 1 still acts on the last type shown.
    /// </summary>
    public void ShowCustomDialog(string message)
    {
        SetupDialog(message, 21);
    }

    public void SetupDialog(string message, int button1TextIndex)
    {
        button3.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
        button1.gameObject.SetActive(true);

        uiVideo.DisableVideo();

        this.dialogText.text = message;
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
    }

    /// <summary>
    /// This two-button layout uses button1 and button3 with button2 hidden, so the second label
    /// goes on button3, whose handler only closes.
    /// </summary>
    void SetupDialog(int dialogTextIndex, int button1TextIndex, int button2TextIndex)
    {
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(false);
        button3.gameObject.SetActive(true);

        uiVideo.DisableVideo();

        this.dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
        button3.GetComponentInChildren<Text>().text = Language.GetText(button2TextIndex);
    }

    public void SetupDialog(int dialogTextIndex, int button1TextIndex)
    {
        button3.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
        button1.gameObject.SetActive(true);

        uiVideo.DisableVideo();

        this.dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
    }

    /// <summary>
    /// Shows all three buttons, labelled in order button1, button2, button3.
    /// </summary>
    public void SetupDialog(int dialogTextIndex, int button1TextIndex, int button2TextIndex, int button3TextIndex)
    {
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(true);

        uiVideo.DisableVideo();

        this.dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
        button2.GetComponentInChildren<Text>().text = Language.GetText(button2TextIndex);
        button3.GetComponentInChildren<Text>().text = Language.GetText(button3TextIndex);
    }

    /// <summary>
    /// The only overload that starts a video. The others turn video off, except the message-only
    /// one, which leaves it as it was.
    /// </summary>
    public void SetupDialog(int dialogTextIndex, int button1TextIndex, string videoFileName)
    {
        button3.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
        button1.gameObject.SetActive(true);

        this.dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);

        uiVideo.EnableVideo(videoFileName);
    }

    /// <summary>
    /// No buttons are shown, so the player can't dismiss this layout. HitButton1 closes it itself
    /// when the store does not open.
    /// </summary>
    public void SetupDialog(int dialogTextIndex)
    {
        button3.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
        button1.gameObject.SetActive(false);

        this.dialogText.text = Language.GetText(dialogTextIndex);
    }

    /// <summary>
    /// Dialog mode is turned off first. Branches that stay open or open another dialog turn it back
    /// on, either directly or through ShowDialog.
    /// </summary>
    public void HitButton1()
    {
        Debug.Log("Select button 1");
        Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);
        Game.instance.ShowDialog(false);
        switch(currentDialogType)
        {
            case TYPE.PURCHASE:
            case TYPE.WELCOME1:
            case TYPE.AREA_LOCKED:
            case TYPE.PURCHASE_OR_RESTORE:
                // Showing PLEASE_WAIT replaces currentDialogType and turns dialog mode back on
                // while the store request runs.
                ShowDialog(TYPE.PLEASE_WAIT);
                bool purchaseStorePopupOpened = InAppPurchases.instance.BuyNonConsumable();

                //If we can't actually open the store (e.g. on windows)
                if(!purchaseStorePopupOpened)
                {
                    // Stops the fade-in just started for PLEASE_WAIT so it can't finish after the
                    // fade-out below.
                    StopAllCoroutines();
                    StartCoroutine(FadeRoutine(false));
                    Game.instance.ShowDialog(false);
                }
                break;
            case TYPE.EXIT_LEVEL:
                // Asks the Menu above this object to load the selected area, then closes.
                GetComponentInParent<Menu>().LoadSelectedArea();
                StartCoroutine(FadeRoutine(false));
                break;
            case TYPE.RATE_GAME:
                PaperPlaneTools.RateBox.Instance.GoToRateUrl();
                StartCoroutine(FadeRoutine(false));
                break;
            case TYPE.RESET_FLAG:
                Game.instance.DoReset(true);
                FindObjectOfType<Menu>().ToggleMenu();
                // Instant close: the timer starts at 1, so the fade loop is skipped and the panel
                // hides within this call.
                StartCoroutine(FadeRoutine(false, true));
                break;
            case TYPE.TUTORIAL_TIME1:
                // Chained dialogs call ShowDialog again, which reopens from the flattened scale
                // and turns dialog mode back on.
                ShowDialog(TYPE.TUTORIAL_TIME2);
                break;
            case TYPE.TUTORIAL_JUMP1:
                ShowDialog(TYPE.TUTORIAL_JUMP2);
                break;
            case TYPE.ENDGAME_1:
                ShowDialog(TYPE.ENDGAME_2);
                break;
            case TYPE.ENDGAME_2:
                ShowDialog(TYPE.ENDGAME_3);
                break;
            case TYPE.TUTORIAL_FLAG_1:
                ShowDialog(TYPE.TUTORIAL_FLAG_2);
                break;

            case TYPE.ERASE:
                // Clears all saved settings, then asks MoonUI to move to the saved area, read
                // after the erase.
                Settings.DeleteAll();
                FindObjectOfType<MoonUI>().SetToSavedMoonArea();
                StartCoroutine(FadeRoutine(false, true));
                break;

            // The debug dialog stays open so the action can be repeated, and so does dialog mode.
            case TYPE.DEBUG:
                Settings.DebugUnlockNextAreaOnPath();
                // Needed because dialog mode was turned off at the top of this method.
                Game.instance.ShowDialog(true);
                break;

            default:
                // Other types just close. Dialog mode is already off.
                StartCoroutine(FadeRoutine(false));
                break;

        }
    }

    /// <summary>
    /// Unlike HitButton1, this turns dialog mode off only in the branches that close.
    /// </summary>
    public void HitButton2()
    {
        Debug.Log("Select button 2");
        Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

        switch(currentDialogType)
        {
            case TYPE.DEBUG:
                // The dialog and dialog mode both stay on, as with the unlock on button 1.
                Settings.DebugLockCurrentAreaOnPath();
                break;
            case TYPE.PURCHASE_OR_RESTORE:
                // Starts a restore and closes at once, without waiting for a result.
                InAppPurchases.instance.RestorePurchases();
                StartCoroutine(FadeRoutine(false));
                Game.instance.ShowDialog(false);
                break;
            case TYPE.RATE_GAME:
                Application.OpenURL("https://www.game-site.example/support/");
                StartCoroutine(FadeRoutine(false));
                Game.instance.ShowDialog(false);
                break;
            case TYPE.PLEASE_WAIT:
                //do nothing
                break;

            default:
                StartCoroutine(FadeRoutine(false));
                Game.instance.ShowDialog(false);
                break;

        }
    }

    /// <summary>
    /// Closes every dialog type the same way. In the two-button layout this button carries the
    /// second label.
    /// </summary>
    public void HitButton3()
    {
        Debug.Log("Select button 3. " + currentDialogType);
        Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);

        StartCoroutine(FadeRoutine(false));
        Game.instance.ShowDialog(false);
    }

    /// <summary>
    /// Fades the panel in or out over about a third of a second, with the timer running at three
    /// times real time. With instantaneous set, the loop is skipped.
    /// </summary>
    IEnumerator FadeRoutine(bool fadeIn, bool instantaneous = false)
    {
        if (fadeIn)
        {
            dialogParent.gameObject.SetActive(true);
            backgroundImage.gameObject.SetActive(true);
        }

        // The closed state is the panel at full width but 0.05 tall and zero deep, so opening
        // unfolds it vertically.
        Vector3 originScale = fadeIn? new Vector3(defaultScale.x, 0.05f, 0) : defaultScale;
        Vector3 targetScale = fadeIn ? defaultScale : new Vector3(defaultScale.x, 0.05f, 0);

        // Background is black with alpha going between 0 and 0.7, e.g. on fade-in at t = 0.5 the
        // alpha is 0.35.
        float originBackgroundAlpha = fadeIn ? 0 : 0.7f;
        float targetBackgroundAlpha = fadeIn ? 0.7f : 0;

        //if instantaneous, don't wait at all to finish
        float timer = instantaneous? 1 : 0;

        // If a new ShowDialog stops this routine midway, the new fade turns these graphics back on
        // when it ends.
        foreach (Graphic graphic in allUIElements)
        {
            graphic.enabled = false;
        }

        while (timer < 1)
        {
            timer += Time.deltaTime * 3;

            // The clamp keeps the last step from overshooting when timer passes 1.
            float t = EasingCurves.easeInOutQuint(0, 1, Mathf.Clamp01(timer));
            dialogParent.localScale = (1 - t) * originScale + t * targetScale;

            float alpha = (1 - t) * originBackgroundAlpha + t * targetBackgroundAlpha;
            backgroundImage.color = new Color(0, 0, 0, alpha);

            yield return null;
        }
        // Sets the final scale directly. This is the only scale change when the loop is skipped.
        dialogParent.localScale = targetScale;

        foreach (Graphic graphic in allUIElements)
        {
            graphic.enabled = true;
        }

        // Fade-out hides the panel and stops any video. Fade-in goes on to type the message.
        if (!fadeIn)
        {
            dialogParent.gameObject.SetActive(false);
            backgroundImage.gameObject.SetActive(false);

            uiVideo.DisableVideo();
        } else
        {
            StartCoroutine(WriteText());
        }
    }

    /// <summary>
    /// Reveals the message four characters at a time every 1/30 s, e.g. a 10-character text shows
    /// 0, 4 and then 8 characters before the full text is restored.
    /// </summary>
    IEnumerator WriteText()
    {
        string originalText = dialogText.text;

        // Replaces the $$$ placeholder with the product's price string, and the final text keeps
        // the price.
        if(originalText.Contains("$$$"))
        {
            string price = InAppPurchases.instance.GetProductPriceString();
            originalText = originalText.Replace("$$$", price);
        }

        for(int i = 0; i < originalText.Length; i += 4)
        {
            i = Mathf.Min(i, originalText.Length - 1);
            String visibleText = originalText.Substring(0, i);
            String invisibleText = originalText.Substring(i, originalText.Length - i);


            // The unrevealed tail stays in the string, drawn white, so line breaks don't shift
            // while characters appear.
            String formattedText = "<color=black>" + visibleText + "</color><color=white>" + invisibleText + "</color>";
            dialogText.text = formattedText;

            yield return new WaitForSeconds(1.0f / 30.0f);
        }

        // Restores the text without colour tags. An empty message skips the loop and comes
        // straight here.
        dialogText.text = originalText;

        yield return null;
    }

}
