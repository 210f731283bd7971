/*
 * Picks one of three fonts for this object's GUIText from the screen size at start and tints its
 * material with fontColor. A 1024x768 screen passes the 800 width test but fails the 1050 one, so
 * it gets MediumFont.
 */
using System;
using UnityEngine;

[Serializable]
public class gui : MonoBehaviour
{
    public int fontSize;

    public Color fontColor;

    public Font SmallFont;

    public Font MediumFont;

    public Font LargeFont;

    public gui()
    {
        fontSize = 12;
        fontColor = Color.white;
    }

    public virtual void Start()
    {
        var width = Screen.width;
        var height = Screen.height;
        if (width < 800 || height < 400)
            guiText.font = SmallFont;
        else if (width < 1050 || height < 650)
            guiText.font = MediumFont;
        else
            guiText.font = LargeFont;
        guiText.material.color = fontColor;
    }

    public virtual void Main()
    {
    }
}
