/*
 * Exercises the settings screen: the toggles and their saved values after a restart, and the
 * purchase, rate, about, info and erase buttons. The mute assertions show that the SoundManager's
 * first AudioSource carries effects and the second music. Links and the purchase result are
 * checked through messages in run.log, and dialogs are answered with numbered buttons. Each test
 * ends by asserting that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsScreenTests
{
    [Fact]
    public void TogglesSaveTheirSettingAndTheSoundFollows()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            run.ToSettings();
            AudioSource[] sources = GameRun.Find<SoundManager>().GetComponents<AudioSource>();
            Image musicKnob = GameObject.Find("Music Knob").GetComponent<Image>();
            // A knob right of centre means on, so music starts on and unmuted.
            Assert.True(musicKnob.rectTransform.anchoredPosition.x > 0f);
            Assert.False(sources[1].mute);

            // The setting and the mute change on the click itself, while the knob needs 0.3 s to
            // slide left.
            run.Click("Music Toggle");
            Assert.False(Settings.GetMusicOn());
            Assert.True(sources[1].mute);
            Assert.False(sources[0].mute);
            run.Wait(0.3f);
            Assert.True(musicKnob.rectTransform.anchoredPosition.x < 0f);

            // Turning effects off mutes the effects source and also gate audio, and leaves music
            // as it was.
            run.Click("Sound Effects Toggle");
            Assert.False(Settings.GetSFXOn());
            Assert.True(sources[0].mute);
            Assert.True(GameRun.Find<Gate>().GetComponent<AudioSource>().mute);
            run.Click("Invert Toggle");
            Assert.True(Settings.GetInvertControlsOn());
            // The graphics toggle saves quality level 1.
            run.Click("Graphics Toggle");
            Assert.Equal(1, Settings.GetQuality());

            // Saved: a restart reads them back.
            run.Restart();
            // After the restart, music is still off and muted, and the invert knob still sits on
            // the right.
            run.ToFirstFlag();
            Assert.False(Settings.GetMusicOn());
            Assert.True(GameRun.Find<SoundManager>().GetComponents<AudioSource>()[1].mute);
            Assert.True(GameObject.Find("Invert Knob").GetComponent<Image>().rectTransform.anchoredPosition.x > 0f);

            // Outside the settings screen the toggles do nothing.
            GameRun.Find<UIToggle>().Toggle();
            // Calling Toggle outside the settings screen leaves quality at 1.
            Assert.Equal(1, Settings.GetQuality());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EraseRateAboutAndPurchaseAnswerAndTheStoreUnlocksNothing()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            run.ToSettings();
            // A record is saved first, so the erase at the end has something to reset.
            Settings.UpdateRecordDistance(120f);

            run.Click("Purchase Button");
            // The purchase dialog shows language text 10 with its price placeholder filled in.
            // Confirming logs that nothing was bought, closes the dialog back to settings, keeps
            // the moon locked and leaves the button enabled and labelled PURCHASE.
            Assert.True(run.Until(() => Dialog.instance.dialogText.text == Language.GetText(10).Replace("$$$", "$2.99"), 4f));
            run.Click("Dialog Button 1");
            Assert.Contains("InAppPurchases: no store here; nothing bought.", run.log);
            run.Wait(0.5f);
            Assert.Equal(Game.State.SETTINGS, GameRun.State);
            Assert.False(Dialog.instance.dialogParent.gameObject.activeSelf);
            Assert.False(Settings.GetFullMoonUnlocked());
            Assert.True(GameObject.Find("Purchase Button").GetComponent<Button>().interactable);
            Assert.Equal("PURCHASE", GameObject.Find("Purchase Button").GetComponentInChildren<Text>().text);

            // The rate dialog's first and second buttons each open a different link. The 0.5 s
            // waits let the dialog close before the next click, and About opens its link without a
            // dialog.
            run.Click("Rate Button");
            run.Click("Dialog Button 1");
            Assert.Contains("Application.OpenURL: https://store.example/app", run.log);
            run.Wait(0.5f);
            run.Click("Rate Button");
            run.Click("Dialog Button 2");
            Assert.Contains("Application.OpenURL: https://www.game-site.example/support/", run.log);
            run.Wait(0.5f);
            run.Click("About Button");
            Assert.Contains("Application.OpenURL: http://www.studio.example", run.log);

            ExplainBubble bubble = GameRun.Find<ExplainBubble>();
            run.Click("Info Button");
            // The info bubble's text shows within a second, and the bubble hides again within six.
            Assert.True(run.Until(() => bubble.GetComponentInChildren<Text>().enabled, 1f));
            Assert.True(run.Until(() => !bubble.GetComponent<Image>().enabled, 6f));

            run.Click("Erase Button");
            // Confirming erase zeroes the record and resets the last area to the first level,
            // without leaving the settings screen.
            run.Click("Dialog Button 1");
            Assert.Equal(0f, Settings.GetRecordDistance());
            Assert.Equal(Settings.FIRST_LEVEL_SEED, Settings.GetLastLoadedAreaSeed());
            Assert.False(Settings.GetFullMoonUnlocked());
            Assert.Equal(Game.State.SETTINGS, GameRun.State);
            Assert.Empty(Engine.Errors);
        }
    }
}
