/*
 * Tracks whether a drag is under way on this object: drag start sets the flag, drag end clears it,
 * and IsOnDrag reports it.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private bool onDrag = false;

    public bool IsOnDrag()
    {
        return onDrag;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
    }
}
