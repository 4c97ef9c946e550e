/// <summary>
/// The texts the dialogs show, by index: messages and button labels. $$$ stands for the store's price.
/// </summary>
public static class Language
{
    /// <summary>
    /// Callers pick texts by position, so inserting or removing an entry shifts every later index
    /// and changes what each existing GetText call returns. Button labels follow the message they
    /// belong to, e.g. TRAVEL and CANCEL at 1 and 2.
    /// </summary>
    static readonly string[] texts =
    {
        "Travel to this area? The flags you reached here will be lost.",
        "TRAVEL",
        "CANCEL",
        "Erase all progress? This can't be undone.",
        "ERASE",
        "CLOSE",
        "Enjoying the ride? Please take a moment to rate the game.",
        "RATE",
        "SUPPORT",
        "LATER",
        "Unlock the full moon and ride every terrain type for $$$.",
        "BUY",
        "Please wait...",
        "Drag left or right to steer.",
        "Release your finger to jump.",
        "Touch again in the air to land fast. Keep touching as you land for a speed boost.",
        "Energy runs down as you ride. Reach the next flag before it runs out.",
        "Out of energy! You are back at the last flag.",
        "Jump for air time and ride through gates for +10 seconds of energy.",
        "Ride to every flag of the area to complete it.",
        "Area complete!",
        "OK",
        "Welcome to the moon! Unlock the full moon for $$$ to ride every terrain type.",
        "RESTORE",
        "NOT NOW",
        "UNLOCK",
        "Go back to the last flag?",
        "RESET",
        "Complete this first area before you travel on.",
        "You are in this area now.",
        "This area is out of reach. Complete the areas on the path to reach further.",
        "This terrain type is locked. Unlock the full moon for $$$ to ride it.",
        "Thank you! The full moon is unlocked.",
        "Debug: move along the path.",
        "NEXT AREA",
        "PREVIOUS AREA",
        "Each flag reveals a letter. Follow the arrows at the screen's edge to the flags still to find.",
        "You have reached the end of the path.",
        "The whole moon lies open to you now.",
        "Thank you for riding!"
    };

    /// <summary>
    /// There is no bounds check: with 40 entries, only indices 0 to 39 are valid, and any other
    /// index throws IndexOutOfRangeException. For example, GetText(1) gives "TRAVEL".
    /// </summary>
    public static string GetText(int index)
    {
        // The text comes back as stored, with $$$ included, and nothing is substituted here.
        return texts[index];
    }
}
