/// <summary>
/// Ids of the sound effects: indices into Sound's effect clip names.
/// </summary>
public static class SFX
{
    public const int CLICK = 2;
}
