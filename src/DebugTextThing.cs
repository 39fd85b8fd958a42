/*
 * Appends each given text to this object's Text component, never clearing it.
 */
using UnityEngine;
using UnityEngine.UI;
public class DebugTextThing : Manager<DebugTextThing>
{
    public void AddText(string text)
    {
        GetComponent<Text>().text += text;
    }
}
