/*
 * Turns clicks and touches into hole taps. Each frame, a left click (when no finger is down) or
 * the first touch that just began is converted to a world point. A zero-length 2D raycast there
 * finds the collider under it, and that object's Hole receives Tap. WamGameHandler adds this
 * component in its Start.
 */
using System;
using UnityEngine;

/**
  * Class handling mouse and touch input
  */

public class WamInputManager : MonoBehaviour
{
    void Update()
    {
        if (Input.touchCount == 0)
            ProcessEditorInput();
        ProcessTouchDeviceInput();
    }


    static void ProcessEditorInput()
    {
        if (!Input.GetMouseButtonDown(0))
            return;
            
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        ProcessHit(hit);
        
    }

    static void ProcessTouchDeviceInput()
    {
        if (Input.touchCount <= 0)
            return;

        Touch touch = Input.GetTouch(0);
        switch (touch.phase)
        {
            case TouchPhase.Began:
                // Touches only hit colliders on physics layer 10, while the mouse raycast uses no
                // layer mask.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero, Mathf.Infinity, 1 << 10);
                ProcessHit(hit);
                break;
            case TouchPhase.Moved:
                break;
            case TouchPhase.Stationary:
                break;
            case TouchPhase.Ended:
                break;
            case TouchPhase.Canceled:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private static void ProcessHit(RaycastHit2D hit)
    {
        // Taps on empty space or on objects without a Hole are ignored.
        if (hit.collider == null)
            return;

        GameObject hittedObject = hit.collider.gameObject;
        Hole hole = hittedObject.GetComponent<Hole>();
        if (hole != null)
        {
            hole.Tap();
        }
    }
}
