using System.Collections.Generic;

/// <summary>
/// The letters the flags of an area reveal: different letters, the same for the same area seed.
/// </summary>
public static class LetterLoader
{
    const string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public static char[] LoadLetters(int count, int seed)
    {
        System.Random random = new System.Random(seed);
        List<char> unused = new List<char>();
        char[] letters = new char[count];
        for (int i = 0; i < count; i++)
        {
            if (unused.Count == 0) unused.AddRange(ALPHABET);
            int pick = random.Next(unused.Count);
            letters[i] = unused[pick];
            unused.RemoveAt(pick);
        }
        return letters;
    }
}
