/*
 * Copies this scene's label from guiTextArray into its own GUIText. Scene 1 uses entry 0, so the
 * array needs at least as many entries as the scene index. Scenes above 9 shift the text left to x
 * -22, and in the editor the scene index is also logged.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class levelChange : MonoBehaviour
{
    public GUIText[] guiTextArray;

    public levelChange()
    {
    }

    public virtual void Start()
    {
        var debug = false;
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor)
            debug = true;
        if (debug)
            Debug.Log(RuntimeServices
                .op_Addition("Level: ", Application.loadedLevel));
        guiText.text = guiTextArray[Application.loadedLevel - 1].text;
        if (Application.loadedLevel > 9)
        {
            var offset = guiText.pixelOffset;
            offset.x = -22;
            guiText.pixelOffset = offset;
        }
    }

    public virtual void Main()
    {
    }
}
