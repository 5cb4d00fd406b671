using System.Collections.Generic;

// Holds the translated texts by key. Nothing loads a language yet, so it stays uninitialized and
// LanguageHelper falls back to each default text.
public class TextLanguageManager
{
    public static bool IsInitialized;
    public static Dictionary<string, string> MapText = new Dictionary<string, string>();
}
