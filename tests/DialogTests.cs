/*
 * Opens the rate dialog from the settings screen and checks that its buttons are labelled by text
 * indices 7 to 9. The text is typed out with color tags, and the third button hands back SETTINGS.
 * The erase prompt then shows two choices on the outer buttons, and Escape leaves the state as
 * SETTINGS.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    [Fact]
    public void TheDialogTypesItsTextLabelsItsButtonsByTextIndexAndGivesTheStateBack()
    {
        using (GameRun run = GameRun.AtFlag(345355))
        {
            run.ToSettings();
            run.Click("Rate Button");
            Assert.Equal(Game.State.DIALOG, GameRun.State);
            Dialog dialog = Dialog.instance;
            Assert.Equal(Language.GetText(7), dialog.button1.GetComponentInChildren<Text>().text);
            Assert.Equal(Language.GetText(8), dialog.button2.GetComponentInChildren<Text>().text);
            Assert.Equal(Language.GetText(9), dialog.button3.GetComponentInChildren<Text>().text);
            Assert.True(dialog.button2.gameObject.activeSelf);

            // Typed out once the box is open: black letters so far, the rest white.
            Assert.True(run.Until(() => dialog.dialogText.text.StartsWith("<color=black>E"), 1f));
            Assert.Contains("</color><color=white>", dialog.dialogText.text);
            Assert.True(run.Until(() => dialog.dialogText.text == Language.GetText(6), 3f));

            run.Click("Dialog Button 3");
            Assert.Equal(Game.State.SETTINGS, GameRun.State);
            run.Wait(0.5f);
            // Half a second after closing, the dialog's parent is inactive.
            Assert.False(dialog.dialogParent.gameObject.activeSelf);

            // Two choices sit on the outer buttons.
            run.Click("Erase Button");
            Assert.True(dialog.button1.gameObject.activeSelf && dialog.button3.gameObject.activeSelf);
            // With two choices the middle button is hidden.
            Assert.False(dialog.button2.gameObject.activeSelf);
            Assert.Equal(Language.GetText(2), dialog.button3.GetComponentInChildren<Text>().text);
            run.Key(KeyCode.Escape);
            Assert.Equal(Game.State.SETTINGS, GameRun.State);
            Assert.Empty(Engine.Errors);
        }
    }
}
