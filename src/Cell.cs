/*
 * When pressed, hands its own transform to LevelEditorManager.CellSelected; the empty Start does
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Cell : MonoBehaviour , IPointerDownHandler
{
    void Start()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        LevelEditorManager.CellSelected(this.transform);
    }
}
