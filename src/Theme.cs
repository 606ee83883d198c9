/*
 * Holds the colors and sprites of one visual theme, assigned on the component, and lets other code
 * fetch a sprite by a string key.
 */
using UnityEngine;

public class Theme : MonoBehaviour
{
    public Color bgColor;
    public Color lightTextColor;
    public Color darkTextColor;

    public Sprite background;
    public Sprite foreground;
    public Sprite live;
    public Sprite money;
    public Sprite menu;
    public Sprite undo;
    public Sprite swapInactive;
    public Sprite swapActive;
    public Sprite placeholder;
    public Sprite wall;

    /// <summary>
    /// Keys must match exactly, including case. An unknown key or a null string returns null, which
    /// ThemeAware takes as a signal to hide its renderer or image.
    /// </summary>
    public Sprite GetSprite(string key){
        switch (key) {
            case "background": return background;
            case "foreground": return foreground;
            case "live": return live;
            case "money": return money;
            case "menu": return menu;
            case "undo": return undo;
            case "swap_active": return swapActive;
            case "swap_inactive": return swapInactive;
            case "placeholder": return placeholder;
            case "wall": return wall;
            default: return null; 
        }
    }
}
