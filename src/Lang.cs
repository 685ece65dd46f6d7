/*
 * Loads a localised string table once from the resource "Local/text_" followed by the language
 * name, then hands out entries by numeric id. Each usable line is "id;text", and the text goes
 * into a fixed array of MaxText slots. The getters fill in "%d", "%s" or string.Format
 * placeholders, and LoadData must run before any of them.
 */
using System;
using System.IO;
using UnityEngine;


public class Lang
{
    public const int MaxText = 2000;
    public static langs curLang;
    private const int maxCharsInNumber = 10;
    public enum langs
    {
        rus,
        eng
    }
    private static bool isLoaded = false;
	
	public static string[] text = null;
    public static string GetText(int id)
    {

        if (text[id] == null)
        {
            Debug.Log("Wrong text id");
            return null;
        }
        return text[id];
    }

    public static string GetTextWithNum(int id, int num)
    {

        if (text[id] == null)
        {
            Debug.Log("Wrong text id");
            return null;
        }
        // Every "%d" in the entry is replaced by the number.
        return text[id].Replace("%d", num.ToString());
    }
	
	public static string GetTextWithText(int id, string inText)
    {
        return text[id].Replace("%s", inText);
    }
	
	public static string GetTextWithFormat(int id, params object[] args)
    {
		return string.Format(text[id], args);
    }

    /// <summary>
    /// isLoaded is set only after a full read, so when the asset is missing the table stays empty
    /// and a later call tries again.
    /// </summary>
    public static void LoadData(langs lang)
    {
        if (isLoaded)
        {
            return;
        }

        text = new string[MaxText];

        curLang = lang;
        Stream stream;
        TextAsset loadTable = Resources.Load("Local/text_" + curLang.ToString()) as TextAsset;

        if (loadTable == null)
        {
            Debug.Log("can't load text file");
            return;
        }
        stream = new MemoryStream(loadTable.bytes);

        string line;
        StreamReader theReader = new StreamReader(stream);
        int numStr = 0;
        while ((line = theReader.ReadLine()) != null)
        {
            numStr++;

            int count = line.Length;
            // Lines shorter than three characters, lines starting with '/' and lines not starting
            // with a digit are skipped.
            if (count < 3)
            {
                continue;
            }
            if (line[0] == '/')
            {
                continue;
            }
            if (!Char.IsDigit(line[0]))
            {
                continue; //if this string doesn't start with digit
            }
            char[] idChars = new char[maxCharsInNumber];
            int i = 0;
            // The id is read up to ';' and at most maxCharsInNumber characters.
            for (; (i < count) && (line[i] != ';') && (i < maxCharsInNumber); i++)
            {
                idChars[i] = line[i];
            }
            string idStr = new string(idChars);
            int id;
            if (!int.TryParse(idStr, out id))
            {
                Debug.Log("Error in line: " + numStr + ". Can't transfrom string id to int.");
                continue;
            }
            // Skips the ';' and one optional space: for "12; Hi" the loop stops at index 2 and i
            // becomes 4, so Substring gives "Hi".
            i++;
            if ((i < count) && (line[i] == ' '))
            {
                i++;
            }
            string curStr = line.Substring(i);
            if (id > (MaxText - 1))
            {
                Debug.Log("Error in line: " + numStr + ". Text id is too big.");
                continue;
            }
            // When an id appears twice, the first text is kept and the later line is only logged;
            // "%n" becomes a newline.
            if (text[id] == null)
            {
                text[id] = curStr.Replace("%n", "\n");
            }
            else
            {
                Debug.Log("Error in line: " + numStr + ". Current text id already have value.");
            }
        }
        theReader.Close();
        isLoaded = true;
    }	
}
