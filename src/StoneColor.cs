/*
 * Colours a stone by its type index. StoneColorPicker.types maps the type to a palette slot, and
 * that slot picks both the colour in colors and, in colour-blind mode, the symbol sprite in
 * ballSprites. SetType applies the result instantly and TweenType eases it in over 0.3s. Start
 * reapplies the current type whenever colour-blind mode or the palette changes, and applies the
 * type from gah.ga after an undo.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StoneColor : MonoBehaviour
{
    public List<Color> colors;
    public List<Sprite> ballSprites;
    public Sprite defaultBallSprite;
    public SpriteRenderer cbRndr;
    public Renderer rndr;
    public LineRenderer trail;
    public GridAwareHolder gah;

    [HideInInspector]
    public Color color;
    [HideInInspector]
    public int type;

    void Start()
    {
        Eventz.OnUndo += () =>
        {
            SetType(gah.ga.type);
        };

        Eventz.OnTurnedOnColorBlindMode.Observer += () =>
        {
            SetType(type);
        };

        Eventz.OnTurnedOffColorBlindMode.Observer += () =>
        {
            SetType(type);
        };

        Eventz.OnChangeColor.Observer += () =>
        {
            SetType(type);
        };
    }

    public void SetType(int type)
    {
        this.type = type;
        // colors and ballSprites must both have an entry for every slot StoneColorPicker.types can
        // return, or indexing throws.
        color = colors[StoneColorPicker.types[type]];
        if (CloudKitStorage.savegame.settings.colorBlindMode)
        {
            cbRndr.enabled = true;
            cbRndr.sprite = ballSprites[StoneColorPicker.types[type]];
        }
        else
        {
            cbRndr.enabled = false;
        }
        // The stone material and its trail both get the colour, through shader properties with
        // different names.
        rndr.material.SetColor("_TheColor", color);
        trail.material.SetColor("_Color", color);
    }

    public void TweenType(int type)
    {
        this.type = type;
        color = colors[StoneColorPicker.types[type]];
        if (CloudKitStorage.savegame.settings.colorBlindMode)
        {
            cbRndr.enabled = true;
            cbRndr.sprite = ballSprites[StoneColorPicker.types[type]];
        }
        else
        {
            cbRndr.enabled = false;
        }
        rndr.material.DOColor(color, "_TheColor", 0.3f).SetEase(Ease.OutSine);
        trail.material.DOColor(color, "_Color", 0.3f).SetEase(Ease.OutSine);
    }
}
