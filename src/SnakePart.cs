/*
 * Implements one segment of the snake: its type selects a visual prefab, and only the head reacts
 * to what it moves onto. Each part removes itself from the snake's part list when destroyed. From
 * Start, a coroutine waits while the visual's animators are still playing and then destroys the
 * object, and OnDead triggers the visual's hit animation.
 */
using System.Collections;
using Pelnerix.OMG.Audio;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public enum SnakePartType {
    NONE,
    HEAD,
    BODY,
    BLACK
}

public class SnakePart : SnakePiece {
    private SnakePartType _snakePartType;
    [HideInInspector]
    public GameObject Visual;
    public GameObject HeadPrefab;
    public GameObject BodyPrefab;
    public GameObject BlackPrefab;
    public GameObject MonsterPrefab;

    public SnakePartType SnakePartType {
        get { return _snakePartType; }
        // Each assignment destroys the previous visual and, for any type but NONE, instantiates
        // the matching prefab as a child, so setting the same type twice rebuilds the visual.
        set {
            _snakePartType = value;
            if (Visual != null && Visual.gameObject) {
                Destroy(Visual.gameObject);
            }

            if (_snakePartType != SnakePartType.NONE) {
                var visualObject = Instantiate(GetVisualByType(_snakePartType));
                visualObject.transform.SetParent(transform);
                Visual = visualObject;
            }
        }
    }

    private GameObject GetVisualByType(SnakePartType snakePartType) {
        switch (snakePartType) {
            case SnakePartType.HEAD:
                return HeadPrefab;
            case SnakePartType.BODY:
                return BodyPrefab;
            case SnakePartType.BLACK:
                return BlackPrefab;
        }

        return null;
    }

    protected void Start() {
        StartCoroutine(CheckCoroutine());
    }

    void OnDestroy() {
        // Because removal happens here, code that iterates SnakeParts while parts are destroyed
        // must iterate a copy.
        SnakeGameHandler.Instance.Snake.SnakeParts.Remove(this);
    }

    /// <summary>
    /// Waits one frame if the visual is not yet built, then rechecks every ten frames while any
    /// animator is playing. A looping state counts as playing, so the wait lasts as long as the
    /// animator stays in one.
    /// </summary>
    protected IEnumerator CheckCoroutine() {
        if (Visual == null) {
            yield return new WaitForEndOfFrame();
        }

        while (IsAnyAnimatorPlaying()) {
            int frameBuffer = 10;

            do {
                yield return new WaitForEndOfFrame();
                --frameBuffer;
            } while (frameBuffer > 0);
        }

        Destroy(gameObject);
    }

    protected bool IsAnyAnimatorPlaying() {
        Animator[] anims = Visual.GetComponents<Animator>();

        foreach (var anim in anims) {
            if (anim.IsInTransition(0)) {
                return true;
            }

            var animatorState = anim.GetCurrentAnimatorStateInfo(0);
            if (animatorState.normalizedTime < 1.0f || animatorState.loop) {
                return true;
            }
        }

        return false;
    }

    public void TurnBodyTo(Vector2 currentDirection, Vector2 previousDirection) {
        transform.rotation = GetRotationForDirections(currentDirection, previousDirection);
    }

    /// <summary>
    /// Picks the segment's rotation from the turn. For example, moving up after moving right gives
    /// 180 degrees, and moving up from any other direction gives 90; a non-cardinal current
    /// direction gives identity.
    /// </summary>
    private Quaternion GetRotationForDirections(Vector2 currentDirection, Vector2 previousDirection) {
        if (currentDirection == Vector2.up) {
            return previousDirection == Vector2.right ? Quaternion.Euler(0, 0, 180) : Quaternion.Euler(0, 0, 90);
        } else if (currentDirection == Vector2.down) {
            return previousDirection == Vector2.right ? Quaternion.Euler(0, 0, -90) : Quaternion.Euler(0, 0, 0);
        } else if (currentDirection == Vector2.left) {
            return previousDirection == Vector2.up ? Quaternion.Euler(0, 0, -90) : Quaternion.Euler(0, 0, 180);
        } else if (currentDirection == Vector2.right) {
            return previousDirection == Vector2.up ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 0, 90);
        } else {
            return Quaternion.identity;
        }
    }

    public override void OnTouchPiece(SnakePiece snakePiece) {
        // Only the head handles collisions, and pieces already dying are ignored.
        if (_snakePartType != SnakePartType.HEAD) {
            return;
        }

        if (snakePiece.Dying) {
            return;
        }

        var toColliderGameObject = snakePiece.gameObject;

        var food = toColliderGameObject.GetComponent<SnakeFood>();
        if (food != null) {
            AudioManager.Play("event:/GAME/Snake/GAM_Snake_ItemCatch");
            CommonMiniGameHandler.Instance.Score += food.Score;
            food.OnEaten();
            SnakeGameHandler.Instance.OnSnakeAte(food.PartCount, food.FoodType);
            return;
        }

        var wall = toColliderGameObject.GetComponent<SnakeWall>();
        var monster = toColliderGameObject.GetComponent<SnakeMonster>();
        // Hitting a snake part or a wall ends the game, unless the snake is invulnerable and the
        // object is a wall or monster. In that case the shield is spent, that object dies and the
        // monsters achievement is counted.
        if (toColliderGameObject.GetComponent<SnakePart>() != null || wall != null) {
            // check si la snake est invulnérable
            if (SnakeGameHandler.Instance.Snake.IsInvulnerable() && (wall || monster)) {
                AudioManager.Play("event:/GAME/Snake/GAM_Snake_ItemCatch");
                SnakeGameHandler.Instance.Snake.OnShieldDestroy();
                if (wall) {
                    wall.OnDeath();
                } else {
                    monster.OnDeath();
                }
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Monsters, 1);
            } else {
                CommonMiniGameHandler.Instance.OnGameOver(false);
            }

            return;
        }

        // Bonuses are collected only after the food and obstacle checks fall through.
        var bonus = toColliderGameObject.GetComponent<SnakeBonus>();
        if (bonus != null) {
            AudioManager.Play("event:/GAME/Snake/GAM_Snake_ItemCatch");
            bonus.OnCollect();
        }
    }

    public void OnDead() {
        if (Visual == null) {
            return;
        }

        Animator anim = Visual.GetComponent<Animator>();
        anim.SetBool("hit", true);
    }
}
