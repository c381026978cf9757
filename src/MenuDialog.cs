/*
 * Holds the dragged menu item and puts its canvas on the main camera and the FrontUI sorting
 * layer.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Canvas))]
public class MenuDialog : MonoBehaviour {
  [CanBeNull, HideInInspector] public ItemInfo DragItem;

  void Awake() {
    var canvas = GetComponent<Canvas>();
    canvas.worldCamera = Camera.main;
    canvas.sortingLayerName = "FrontUI";
  }
}
