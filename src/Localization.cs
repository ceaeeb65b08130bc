using UnityEngine;

/// <summary>
/// Gives the texts of the saved language, read from Resources/Localization/&lt;language&gt;.txt,
/// one "key=value" a line.
/// </summary>
public static class Localization
{
    public static string CurrentLanguage
    {
        get
        {
            return GameManager.Instance.PersistentData.language;
        }
    }

    /// <summary>
    /// Gets the text for the key in the current language, or the key itself when it has none.
    /// </summary>
    public static string GetString(string key)
    {
        var table = Resources.Load<TextAsset>("Localization/" + CurrentLanguage);

        if (table != null)
        {
            foreach (var line in table.text.Split('\n'))
            {
                var pair = line.TrimEnd('\r').Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0] == key)
                {
                    return pair[1];
                }
            }
        }

        return key;
    }
}
