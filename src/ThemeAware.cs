/*
 * Applies the theme published by ThemeManager to whatever sprite renderer, image, texts, text
 * meshes and camera are assigned, once, in Start. Each target is optional and is left alone when
 * unassigned. The sprite key chooses which of the theme's sprites is used. ThemeManager.theme must
 * already be set, which ThemeManager does in its Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeAware : MonoBehaviour
{
    public SpriteRenderer rndr;
    public Image img;
    public Text lightText;
    public Text darkText;
    public TextMesh lightTextMesh;
    public TextMesh darkTextMesh;
    public string sprite;
    public Camera cam;

    void Start ()
    {
        Sprite sprt = ThemeManager.theme.GetSprite(sprite);

        // A missing or unknown key gives no sprite, and the renderer or image is hidden.
        if (sprt == null){
            // Only one target is hidden: when both a renderer and an image are assigned, the image
            // stays enabled.
            if (rndr){
                rndr.enabled = false;
            }
            else if (img){
                img.enabled = false;
            }
        }
        else {
            // Unlike the hiding branch, this branch gives the sprite to both targets when both are
            // assigned.
            if (rndr){
                rndr.sprite = sprt;
            }
            if (img){
                img.sprite = sprt;
            }
        }

        if (lightText){
            lightText.color = ThemeManager.theme.lightTextColor;
        }

        if (darkText){
            darkText.color = ThemeManager.theme.darkTextColor;
        }

        if (lightTextMesh){
            lightTextMesh.color = ThemeManager.theme.lightTextColor;
        }

        if (darkTextMesh){
            darkTextMesh.color = ThemeManager.theme.darkTextColor;
        }

        if (cam){
            cam.backgroundColor = ThemeManager.theme.bgColor;
        }
    }
}
