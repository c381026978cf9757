/*
 * Turns a one-finger drag into a target position for the ShooterPet ship and moves the ship toward
 * it every frame. Update does nothing once the game is over and ignores input over UI. When a
 * touch begins, ProcessTouchDeviceInput records where the finger and the ship are. On each move,
 * Moved offsets the ship's recorded position by how far the finger has travelled in world space.
 * MoveToPosition clamps that target to the camera view and stores it in _endPos, which
 * UpdateShipMovement follows until the ship reaches it. Lifting every finger puts the game handler
 * into slow-down mode.
 */
using UnityEngine;
using Pelnerix.OMG.Audio;

public class RunnerInputManager : MonoBehaviour
{
    // Player inpuy
    private Vector3 _screenSize;
    private Vector3 _endPos;
    public Vector3 StartPos;
    public bool Started;
    private Vector3 _initWorldPosition;
    private Vector3 _initShipPosition;

    private bool m_previouslyPressed;
    private Vector3 _shooterStartPos;

    private void Start()
    {
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // The ship's position at start is cached so that ForceShooterStart can send it back to
        // this depth later.
        _shooterStartPos = ShooterPet.Instance.transform.position;
    }

    private void Update()
    {
        if(CommonMiniGameHandler.Instance.IsGameOver())
        {
            return;
        }
        bool overlay = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();

        if (Started && !overlay)
        {
            ProcessTouchDeviceInput();
        }
        // A zero _endPos means there is no pending target, so a target exactly at the world origin
        // would be ignored.
        if (_endPos != Vector3.zero)
        {
            UpdateShipMovement();
        }
    }

    private void UpdateShipMovement()
    {
        ShooterPet player = ShooterPet.Instance;
        float speed = 1f;

        // The step is 1 world unit per frame and is not scaled by deltaTime, and the depth is
        // taken from StartPos rather than from the target.
        player.transform.position = Vector3.MoveTowards(player.transform.position, new Vector3(_endPos.x, _endPos.y, StartPos.z), speed);

        // Arriving clears the target and sets Started, which is how the intro move from
        // ForceShooterStart hands control to the player's touches.
        if (player.transform.position.Equals(_endPos))
        {
            _endPos = Vector3.zero;
            Started = true;
        }
    }

    private void ProcessTouchDeviceInput()
    {
        // With no finger down, slow-down mode turns on; MoveToPosition turns it off again as soon
        // as a drag resumes.
        if (Input.touchCount <= 0)
        {
            ShooterGameHandler.Instance.SlowDownMode(true);
            return;
        }
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
        {
            return;
        }
        Touch touch = Input.GetTouch(0);

        // These anchors make the drag relative, so the ship does not jump to wherever the finger
        // lands.
        if (touch.phase == TouchPhase.Began)
        {
            _initWorldPosition = Camera.main.ScreenToWorldPoint(touch.position);
            _initShipPosition = ShooterPet.Instance.transform.position;
        }

        var movePhase = touch.phase == TouchPhase.Moved;
        Moved(touch.position, movePhase);
    }

    private void ProcessEditorInput()
    {
        if (Input.GetMouseButton(0))
        {
            if (m_previouslyPressed)
            {
                Moved(Input.mousePosition, true);
            }
            else
            {
                _initWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                _initShipPosition = ShooterPet.Instance.transform.position;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ShooterGameHandler.Instance.SlowDownMode(true);
        }
        m_previouslyPressed = Input.GetMouseButton(0);
    }

    private void Moved(Vector3 inputPosition, bool movePhase)
    {
        Vector3 currentWorldPosition = Camera.main.ScreenToWorldPoint(inputPosition);

        if (movePhase)
        {
            // For example, with the ship at (1, -4), a touch that began at world (0, 0) and is now
            // at (2, 1) gives a target of (3, -3).
            MoveToPosition(_initShipPosition + currentWorldPosition - _initWorldPosition, inputPosition);
        }
    }

    private void MoveToPosition(Vector3 position, Vector3 InputPosition)
    {
        ShooterGameHandler.Instance.SlowDownMode(false);

        _endPos = new Vector3(position.x, position.y, position.z);

        // Viewport coordinates run from 0 to 1 across the visible camera area, so a value outside
        // that range means the target is off screen.
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(_endPos);

        // if we are near screen edges, we open the limit a little
        // and we reset the initial world position to the actual input position
        // this is useful to prevent bad input offset (you controlled the ship outside the limits)
        bool shallMoveX = false;
        bool shallMoveY = false;
        if (viewportPosition.x < 0 || viewportPosition.x > 1)
        {
            shallMoveX = true;
        }
        if (viewportPosition.y < 0 || viewportPosition.y > 1)
        {
            shallMoveY = true;
        }

        viewportPosition.x = Mathf.Clamp01(viewportPosition.x);
        viewportPosition.y = Mathf.Clamp01(viewportPosition.y);

        _endPos = Camera.main.ViewportToWorldPoint(viewportPosition);

        // With the finger pushed past the right edge (viewport x 1.2, clamped to 1), the anchors
        // are rebased so that dragging back left moves the ship at once instead of first using up
        // the overshoot.
        if (shallMoveX)
        {
            _initWorldPosition.x = Camera.main.ScreenToWorldPoint(InputPosition).x;
            _initShipPosition.x = _endPos.x;
        }
        if (shallMoveY)
        {
            _initWorldPosition.y = Camera.main.ScreenToWorldPoint(InputPosition).y;
            _initShipPosition.y = _endPos.y;
        }

        // StartPos follows the ship's current position, so its z becomes the depth that
        // UpdateShipMovement keeps.
        StartPos = ShooterPet.Instance.transform.position;
    }

    // to forcibly spawn the shooter player at the beginning of the minigame
    public void ForceShooterStart()
    {
        // The target is world (0, -4), and the movement depth comes from the cached start
        // position.
        _endPos = new Vector3(0, -4, 0);
        StartPos = _shooterStartPos;
    }
}
