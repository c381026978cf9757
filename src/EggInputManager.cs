/*
 * Routes taps to the egg. Each frame, a touch that begins on a layer-8 collider, and is not over
 * UI, calls OnTouch on that object's Egg. A second instance destroys itself in Awake, so the first
 * one stays as Instance. The mouse variant filters by the "Egg" tag instead of the layer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EggInputManager : MonoBehaviour {

    public static EggInputManager Instance;
    private bool _hit;

    private void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }


    // Update is called once per frame 
    private void Update () {
        ProcessTouchDeviceInput();
	}

    private void ProcessTouchDeviceInput()
    {
        if (Input.touchCount > 0)
        {
            bool isOverUi = EventSystem.current.IsPointerOverGameObject();
            if (isOverUi)
            {
                return;
            }

            Vector3 touchPosition = Input.GetTouch(0).position;
            Vector3 touchPositionWorldSpace = Camera.main.ScreenToWorldPoint(touchPosition);
            // A ray with zero direction tests just the touched point. The mask 1 << 8 limits hits
            // to layer 8.
            RaycastHit2D hit = Physics2D.Raycast(touchPositionWorldSpace, Vector2.zero, Mathf.Infinity, 1 << 8);
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                if (hit.collider == null) {
                    return;
                }
                onEggHit(hit.collider.gameObject);
            }
        }
    }

    private void ProcessEditorInput() {
        Vector3 worldPoint = Input.mousePosition;
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(worldPoint), Vector2.zero);
        if (Input.GetMouseButtonDown(0)) {
            if (hit.collider == null || hit.collider.tag != "Egg") {
                return;
            }

            onEggHit(hit.collider.gameObject);
        }
    }

    /// <summary>
    /// The hit object must carry an Egg component.
    /// </summary>
    void onEggHit(GameObject egg) {
        egg.GetComponent<Egg>().OnTouch();
    }

}
