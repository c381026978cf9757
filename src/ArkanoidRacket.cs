/*
 * Moves a paddle sideways to follow the first touch, launches the waiting ball on release, and
 * fires paired bullets while cannons are enabled. Update records touch Began and Ended into two
 * flags and runs the cannon timer. FixedUpdate, only while the mini-game runs, consumes those
 * flags and tracks the touch. Before launch, the start ball is dragged along with the paddle.
 */
using UnityEngine;
using DG.Tweening;

public class ArkanoidRacket : MonoBehaviour
{
    public SpriteRenderer LeftCanon;
    public SpriteRenderer RightCanon;
    public GameObject BulletPrefab;
    public float speed = 0.001f;

    private bool _canonsActivated;
    private float _canonShootDuration;
    private bool _tapped;
    private bool _released;

    /// <summary>
    /// World position of the top-right screen corner; its x sets the half-width used to clamp the
    /// paddle.
    /// </summary>
    private Vector3 _screenSize;

    void Start()
    {
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

    void Update()
    {
        // Touch Began and Ended are read in Update because FixedUpdate can run zero or several times per
        // frame and could miss those phases. The flags it sets are consumed later in FixedUpdate.
        CheckTap();

        if (!_canonsActivated)
            return;

        _canonShootDuration -= Time.deltaTime;

        // A volley every 0.5 seconds, each putting one bullet 0.2 units above each cannon.
        if (_canonShootDuration <= 0)
        {
            _canonShootDuration = 0.5f;

            Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_ShootSimple");

            Instantiate(BulletPrefab,
                new Vector3(LeftCanon.transform.position.x,
                    LeftCanon.transform.position.y + 0.2f,
                    LeftCanon.transform.position.z), Quaternion.identity);

            Instantiate(BulletPrefab,
                new Vector3(RightCanon.transform.position.x,
                    RightCanon.transform.position.y + 0.2f,
                    RightCanon.transform.position.z), Quaternion.identity);
        }
    }

    public void ActivateCanons(bool activate)
    {
        // The sprites fade over 0.5 seconds, but the shooting flag changes at once.
        LeftCanon.DOFade(activate ? 1 : 0, 0.5f);
        RightCanon.DOFade(activate ? 1 : 0, 0.5f);

        _canonsActivated = activate;

        if (!activate)
            return;

        // Refilling the timer delays the first volley by 0.5 seconds after activation.
        _canonShootDuration = 0.5f;
    }

    void CheckTap()
    {
        if (Input.touchCount <= 0)
            return;

        // Only the first touch counts; a release sets _released only after a seen Began and once
        // the game has started.
        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            _tapped = true;
        }
        else if (Input.GetTouch(0).phase == TouchPhase.Ended && _tapped && CommonMiniGameHandler.Instance.GameStarted)
        {
            _released = true;
        }
    }

    void FixedUpdate()
    {
        if (!CommonMiniGameHandler.Instance.GameStarted || CommonMiniGameHandler.Instance.IsGameOver())
            return;

        // Raised every physics step and lowered by ProcessPosition whenever a touch is held, so
        // slow mode lasts only while no finger is down.
        ArkanoidGameHandler.Instance.SlowMode = true;

        ProcessTouchDeviceInput();
    }

    void ProcessTouchDeviceInput()
    {
        // If the Ended touch is still present below, ProcessLaunch has already cleared _tapped, so
        // no second launch occurs.
        if (_released)
        {
            _released = false;
            if (_tapped)
                ProcessLaunch();
        }

        if (Input.touchCount <= 0)
            return;

        var touch = Input.GetTouch(0);
        if (touch.phase != TouchPhase.Ended)
        {
            ProcessPosition(touch.position);
        }
        else if (_tapped)
        {
            ProcessLaunch();
        }
    }

    void ProcessLaunch()
    {
        _tapped = false;

        //Launch des balls déjà accrochées
        FindObjectsOfType<ArkanoidBall>().ForEach(b =>
        {
            // Balls resting on the paddle go straight up; the start ball is launched once, while
            // BallLaunched is false.
            if (b.StuckToRacket)
                b.Launch(Vector2.up);
        });

        if (ArkanoidGameHandler.Instance.BallLaunched)
            return;

        ArkanoidGameHandler.Instance.LaunchBall();
    }

    void ProcessEditorInput()
    {
        if (Input.GetMouseButtonUp(0) && _tapped)
        {
            ProcessLaunch();
        }
        else if (Input.GetMouseButton(0))
        {
            ProcessPosition(Input.mousePosition);
        }
    }

    private void ProcessPosition(Vector3 position)
    {
        ArkanoidGameHandler.Instance.SlowMode = false;

        var touchPosition = Camera.main.ScreenToWorldPoint(position);

        // Keeps x 0.5 inside each edge: a corner x of 3 limits the paddle to -2.5 to 2.5.
        transform.position = new Vector3(Mathf.Min(_screenSize.x - .5f, Mathf.Max(-_screenSize.x + .5f, touchPosition.x)),
            transform.position.y,
            transform.position.z);

        if (!ArkanoidGameHandler.Instance.BallLaunched)
        {
            var ball = ArkanoidGameHandler.Instance.StartArkanoidBall.transform;

            // Paddle at 1.0 and ball at 0.5 gives a gap of 0.5, so the ball moves to 0.9.
            if (transform.position.x - ball.position.x > 0.1f)
                ball.position = new Vector3(transform.position.x - 0.1f, ball.position.y, ball.position.z);
            else if (transform.position.x - ball.position.x < -0.1f)
                ball.position = new Vector3(transform.position.x + 0.1f, ball.position.y, ball.position.z);
        }
    }
}
