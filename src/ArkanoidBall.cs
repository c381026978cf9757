/*
 * Drives one brick-breaker ball by setting its Rigidbody2D velocity directly instead of letting
 * physics keep its speed. Speed is a static shared by every ball: ResetSpeed sets it, and each
 * ball's Update raises it, rescales its own velocity to it and caps the result. Collisions pick
 * the bounce angle off the racket, can hold the ball on the racket until the next Launch, count
 * block hits and nudge flat wall bounces downward. Leaving the screen is reported to the game
 * handler once.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class ArkanoidBall : MonoBehaviour
{
    public const float IdleSpeed = 2f;
    private const float BaseSpeed = 4f;
    /// <summary>
    /// Static, so it starts at 0 until ResetSpeed runs, and every live ball's Update adds to it, so
    /// two balls speed up twice as fast.
    /// </summary>
    public static float Speed;

    private const float MaxSpeed = 10f;

    /// <summary>
    /// Top-right screen corner in world units; Update uses its negatives as the bottom and left
    /// edges.
    /// </summary>
    private Vector3 _screenSize;

    private Vector2 _savedDir;
    public bool StuckToRacket = false;
    private Rigidbody2D _rigidBody2D;

    private int _blocStrikeCount;

    private CircleCollider2D _collider;

    /// <summary>
    /// Once set, Update returns early, so OnBallFall is reported only once per ball.
    /// </summary>
    private bool _ballFelt = false;

    CircleCollider2D LazyCollider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<CircleCollider2D>();
            }

            return _collider;
        }
    }

    Rigidbody2D LazyRigidBody
    {
        get
        {
            if (_rigidBody2D == null)
            {
                _rigidBody2D = GetComponent<Rigidbody2D>();
            }

            return _rigidBody2D;
        }
    }

    void Start()
    {
        _collider = GetComponent<CircleCollider2D>();
        ArkanoidGameHandler.Instance.BallsCount++;
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
    }

    public void Launch(Vector2 direction)
    {
        transform.SetParent(null);
        _blocStrikeCount = 0;
        if (StuckToRacket)
        {
            StuckToRacket = false;
            // A ball held by the magnet ignores the passed direction and leaves along the bounce
            // direction saved when it was caught.
            direction = _savedDir;
        }

        ActivatePhysics(true);
        // The direction is not normalized here, so callers must pass a unit vector or the speed is
        // scaled by its length.
        LazyRigidBody.velocity = direction * (!ArkanoidGameHandler.Instance.SlowMode ? Speed : IdleSpeed);
    }

    // Update is called once per frame
    void Update()
    {
        if (_ballFelt)
        {
            return;
        }

        if (!ArkanoidGameHandler.Instance.IsGameOver() && ArkanoidGameHandler.Instance.BallLaunched)
        {
            // Example: at Level 2 the gain is (1 + 0.5) / 120 = 0.0125 units per second, per ball.
            Speed += Time.deltaTime * (1f + CommonMiniGameHandler.Instance.Level * 0.25f) / 120f;
            LazyRigidBody.velocity = LazyRigidBody.velocity.normalized *
                                     (!ArkanoidGameHandler.Instance.SlowMode ? Speed : IdleSpeed);
            // Slow mode uses IdleSpeed, and the clamp keeps the magnitude at or below MaxSpeed.
            LazyRigidBody.velocity = Vector2.ClampMagnitude(LazyRigidBody.velocity, MaxSpeed);
            Debug.Log("Magn = " + LazyRigidBody.velocity.magnitude);

        }

        if (transform.position.y < -_screenSize.y - 0.5f || transform.position.x < -_screenSize.x - 0.5f ||
            transform.position.x > _screenSize.x + 0.5f)
        {
            _ballFelt = true;
            ArkanoidGameHandler.Instance.OnBallFall(this);
        }
        
    }
    //check collision with racket
    void OnCollisionEnter2D(Collision2D col)
    {
        if (StuckToRacket)
        {
            return;
        }

        if (!ArkanoidGameHandler.Instance.BallLaunched)
        {
            return;
        }

        if (col.gameObject.name == "Racket")
        {
            // Skips contacts where the racket top is above the ball centre, such as hits on the
            // racket's side or underside.
            if (col.collider.bounds.max.y > _collider.bounds.center.y)
            {
                return;
            }

            AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_PlayerBarHit");
            ArkanoidGameHandler.Instance.Combo = 0;
            // Example: ball 0.5 right of a racket 2 wide gives 0.25; the racket's edges give about
            // ±0.5, and anything beyond 0.45 counts as a corner hit.
            float x = RacketHitFactor(transform.position, col.transform.position, col.collider.bounds.size.x);
            if (Mathf.Abs(x) > 0.45f)
            {
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.ArkanoidRacketCorners, 1);
            }
            // x = 0.25 gives (0.25, 1) normalized, a steep bounce near the centre that flattens
            // toward the edges.
            Vector2 dir = new Vector2(x, 1f).normalized;
            if (ArkanoidGameHandler.Instance.HasActiveBonus(ArkanoidBonusType.Magnet) &&
                col.collider.bounds.max.y > col.transform.position.y)
            {
                StuckToRacket = true;
                _savedDir = dir;
                LazyRigidBody.velocity = Vector2.zero;
                transform.SetParent(col.transform);
            }
            else
            {
                Launch(dir);
            }
        }
        else if (col.gameObject.CompareTag("ArkanoidBloc"))
        {
            _blocStrikeCount++;
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.ArkanoidBlocStrike, _blocStrikeCount);
        }
        else if (col.gameObject.CompareTag("Wall"))
        {
            Debug.Log("Wall detected");
            // Also true for any downward motion; the push stops a near-flat ball from bouncing
            // between walls without descending.
            if (LazyRigidBody.velocity.y < 0.05)
            {
                Debug.Log("Horizontal detected");
                LazyRigidBody.velocity += Vector2.down * 0.1f;
            }
        }
    }

    //calculate hit factor

    float RacketHitFactor(Vector2 ballPos, Vector2 racketPos, float racketWidth)
    {
        return (ballPos.x - racketPos.x) / racketWidth;
    }
    
    float BlocHitFactor(Vector2 ballPos, Vector2 racketPos, float blocHeight)
    {
        return (ballPos.y - racketPos.y) / blocHeight;
    }

    public static void ResetSpeed()
    {
        Speed = BaseSpeed;
    }

    public void ActivatePhysics(bool activate)
    {
        // Launch calls this before setting the velocity, so a ball launched from the magnet has
        // its collider enabled again.
        LazyRigidBody.mass = !activate ? 0f : 0.0001f;
        LazyCollider.enabled = activate;
    }
}
