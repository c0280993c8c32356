/*
 * Loads UI strings from the XML resource Languages/english into an 80-slot array, one slot per
 * text element in file order. GetText and GetLanguage each run Init on first use, so callers need
 * no setup step.
 */
using System.IO;
using System.Xml;
using UnityEngine;

public static class Language
{
    /// <summary>
    /// Slot n holds the n-th text element of the file, so GetText(0) returns the first one.
    /// </summary>
    private static string[] text = new string[80];

    private static string language;
    private static bool isReady = false;


    public static void Init()
    {
        language = "english";

        string name = "Languages/" + language;
        Debug.Log("Reading language file: " + name);
        TextAsset xmlText = Resources.Load(name) as TextAsset;

        int textCounter = 0;
        if (xmlText != null)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader(xmlText.text));

            while (reader.Read())
            {
                if (reader.Name == "text")
                {
                    text[textCounter++] = reader.ReadString();
                    // Square brackets become angle brackets, so "[b]Go[/b]" is stored as
                    // "<b>Go</b>".
                    text[textCounter - 1] = text[textCounter - 1].Replace("[", "<");
                    text[textCounter - 1] = text[textCounter - 1].Replace("]", ">");
                }
            }
        }
        else
        {
            Debug.Log("xmlText not found.");
        }

        // Set even when the resource is missing, so a failed load is not retried.
        isReady = true;
    }

    public static string GetText(int index)
    {
        if (!isReady)
            Init();

        return text[index].ToUpper();
    }

    public static string GetLanguage()
    {
        if (!isReady)
            Init();

        return language;
    }
}
