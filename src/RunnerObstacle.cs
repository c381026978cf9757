/*
 * Scrolls an object down the screen each frame at a speed scaled by the board's local time factor
 * and the handler's speed factor and current speed, optionally adding a random drift for each
 * instance; enemy bullets instead travel along their own up vector. Once its bounds fall fully
 * below the screen, the object is destroyed, except clouds, which jump back up by twice their
 * scaled height so that they loop. OnTouch destroys the object only if Destroyed was already set.
 */
using System;
using UnityEngine;

// represent any obstacle in the looping background (BG_Boosters_1)
public class RunnerObstacle : MonoBehaviour
{
    public float Speed = 17.5f;

    public bool BlockShots;
    public ShooterBonusType BonusType;
    public RunnerContentType ContentType;

    public bool Destroyed;
    private Vector3 _screenSize;

    // Runner - random movement - 06/02/2018
    public bool RandomMove;
    private Vector3 _randomDirection;
    private float _randomMovementSpeed;
    private SpriteRenderer _spriteRenderer;
    private BoxCollider2D _collider;
    // end Runner - random movement - 06/02/2018

    void Start()
    {
        // Runner - random movement - 06/02/2018
        _randomMovementSpeed = UnityEngine.Random.Range(1f, 5f);
        Vector2 randomCircle = UnityEngine.Random.insideUnitCircle;
        // The y of the drift is forced to be zero or negative, so random drift heads sideways or
        // downward, never up.
        float randomY = randomCircle.y < 0 ? randomCircle.y : -randomCircle.y;
        // The z part of the drift is cancelled later by a zero factor, so only x and y matter.
        _randomDirection = new Vector3(randomCircle.x, randomY, transform.position.z);
        // This is the world point of the screen's top-right corner; the bottom edge is taken as
        // its negated y.
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _collider = GetComponent<BoxCollider2D>();
        // end Runner - random movement - 06/02/2018
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 currentPosition = transform.position;

        // Runner - random movement - 06/02/2018
        Bounds bounds = _collider != null ? _collider.bounds : _spriteRenderer.bounds;
        // end Runner - random movement - 06/02/2018

        // below the bottom of screen
        if (-1f * _screenSize.y > bounds.max.y)
        {
            if (ContentType != RunnerContentType.Cloud)
            {
                Destroy(gameObject);
                return;
            }
            else
            {
                // Runner - border clouds - 06/02/2018
                // loop on top of screen
                float currentHeight;
                float currentScale;
                // For example, a rect height of 5 with a local y scale of -2 moves the cloud up 5
                // × 2 × 2 = 20 units; Abs keeps flipped clouds moving upward.
                Rect currentRect = GetComponent<RectTransform>().rect;
                currentHeight = currentRect.height;
                currentScale = transform.localScale.y;
                currentHeight = currentHeight * Mathf.Abs(currentScale) * 2;
                currentPosition = currentPosition + new Vector3(0f, currentHeight, 0f);
                // end Runner - border clouds - 06/02/2018
            }
        }

        // Board time and the rush speed factor combine here, so obstacles speed up together with
        // the wave transitions.
        float localDT = ShooterBoard.Instance.GetLocalDT() * ShooterGameHandler.Instance.SpeedFactor;
        if (ContentType == RunnerContentType.EnemyBullet) // enemy buller
        {
            // Bullets ignore CurrentSpeed and move along their rotated up axis.
            currentPosition += transform.up * localDT * Time.deltaTime * Speed;

        }
        else
        {
            // For example, with a delta time of 0.02, CurrentSpeed.y of 1, Speed of 17.5 and
            // localDT of 1, the obstacle falls 0.35 units in that frame.
            float currentY = currentPosition.y - Time.deltaTime * ShooterGameHandler.Instance.CurrentSpeed.y * Speed * localDT;

            currentPosition = new Vector3(currentPosition.x, currentY, currentPosition.z);

            // Runner - random movement - 06/02/2018
            if (RandomMove)
            {
                float randomX = _randomDirection.x * ShooterGameHandler.Instance.CurrentSpeed.x;
                float randomY = _randomDirection.y * ShooterGameHandler.Instance.CurrentSpeed.y;
                // The zero factor keeps the drift in the screen plane.
                float randomZ = 0 * _randomDirection.z * ShooterGameHandler.Instance.CurrentSpeed.z;
                currentPosition += new Vector3(randomX, randomY, randomZ) * (_randomMovementSpeed) * Time.deltaTime * localDT;
            }
            // end Runner - random movement - 06/02/2018
        }

        transform.position = currentPosition;
    }

    // touched by player
    public void OnTouch()
    {
        // A touch removes the object only when Destroyed was set beforehand; otherwise nothing
        // happens here.
        if (Destroyed)
        {
            Destroy(gameObject);
        }
    }
}
