using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class DialogLoader : Manager<DialogLoader>
{
    /// <summary>
    /// Reads Resources/filename.txt and returns its dialogs; a line holding only a number starts
    /// the next one.
    /// </summary>
    public string[] LoadCharacterDialog(string filename)
    {
        string everything = Resources.Load<TextAsset>(filename).text;
        return Regex.Split(everything, @"^\s*\d+\s*$", RegexOptions.Multiline).Where(dialog => dialog.Trim().Length > 0).ToArray();
    }

    // Each non-empty line of a dialog is one screen of the dialog box.
    public string[] SplitDialogNumberIntoSeperateLines(string dialog)
    {
        return dialog.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
    }
}
