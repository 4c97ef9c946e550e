/*
 * Handles one settings-screen button, which opens the erase, rate or purchase dialog according to
 * buttonType. A button marked disabled in the inspector is greyed out in Start and never
 * subscribes. A purchase button also greys itself once the full moon is unlocked, which is checked
 * in Start and on every settings update. Clicks are ignored outside the SETTINGS state or while
 * disabled is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour {
    public enum ButtonType { RESET, RATE_GAME, PURCHASE };
    public ButtonType buttonType;

    public bool disabled = false;

    // Use this for initialization
    void Start () {
        if(disabled) {
            Disable();
            return;
        }

        Settings.OnUpdateSettings += OnUpdateSettings;
        OnUpdateSettings();
    }
	
    public void ButtonHandler() {
        if(Game.instance.state != Game.State.SETTINGS) {
            return;
        }

        if(disabled) {
            return;
        }

        Sound.instance.PlaySFXId(SFX.CLICK, 0.3f);
        switch(buttonType) {
            case ButtonType.RESET:
                Dialog.instance.ShowDialog(Dialog.TYPE.ERASE);
                break;
            case ButtonType.RATE_GAME:
                Dialog.instance.ShowDialog(Dialog.TYPE.RATE_GAME);
                break;
            case ButtonType.PURCHASE:
                // The iOS player and the macOS editor get the purchase-or-restore dialog, and
                // every other platform gets the plain purchase dialog.
                if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer) {
                    Dialog.instance.ShowDialog(Dialog.TYPE.PURCHASE_OR_RESTORE);
                } else {
                    Dialog.instance.ShowDialog(Dialog.TYPE.PURCHASE);
                }
                break;
        }
    }

    void OnUpdateSettings() {
        if(buttonType == ButtonType.PURCHASE) {
            bool fullMoonUnlocked = Settings.GetFullMoonUnlocked();
            if(fullMoonUnlocked) {
                Disable();
            }
        }
    }

    /// <summary>
    /// Makes the button non-interactable and tints the first Image found on it or its children with
    /// the button's disabled color. Nothing here re-enables it, and the disabled field is left
    /// unchanged.
    /// </summary>
    void Disable() {
        Button b = GetComponent<Button>();

        b.interactable = false;
        
        Image myImage = GetComponentInChildren<Image>();
        myImage.color = b.colors.disabledColor;
    }

    /// <summary>
    /// For a button that never subscribed, removing the handler is a no-op.
    /// </summary>
    void OnDisable() {
        Settings.OnUpdateSettings -= OnUpdateSettings;
    }
}
