/*
 * Receives pointer clicks on the pet and ignores them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GardenPetAnimation : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
