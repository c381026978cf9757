/*
 * Drives a monster that steps one cell at a time toward the nearest food. It eats food, destroys
 * bonuses, and dies when it moves onto the snake or a wall-tagged object. Update accumulates time
 * and calls Move once per cell duration. Move has the handler step the piece along Direction and
 * only then re-aims, so each new direction applies to the following step.
 */
using UnityEngine;

public class SnakeMonster : SnakePiece {
    private SnakeFood _target = null;
    private const float BaseMonsterSpeed = 1f;
    private float _monsterSpeed = 0f;
    private float _moveTimer = 0f;

    private void Start() {
        _moveTimer = 0;
        // Speed is in cells per second: level 5 gives 1.5, so OneCellDuration is about 0.67 s.
        _monsterSpeed = BaseMonsterSpeed + CommonMiniGameHandler.Instance.Level * 0.1f;
    }

    void FindTarget() {
        SnakeFood[] foods = FindObjectsOfType<SnakeFood>();

        // With no food left, the monster dies instead of idling.
        if (foods == null || foods.Length == 0) {
            OnDeath();
            return;
        }

        float min = float.MaxValue;
        SnakeFood selectedFood = null;
        foods.ForEach(s => {
            var dist = (s.transform.position - transform.position).magnitude;

            if (dist < min) {
                min = dist;
                selectedFood = s;
            }
        });

        _target = selectedFood;
    }

    void CheckTargetDir() {
        if (Dying) {
            return;
        }

        // Unity reports a destroyed food as null here, so an eaten target triggers a new search.
        if (_target == null) {
            FindTarget();
            if (_target == null) {
                return;
            }
        }

        Vector3 dir = _target.transform.position - transform.position;

        // The larger gap wins and ties go horizontal. World y points up, so a target above gives
        // Vector2.up, which the handler turns into a smaller row index.
        if (Mathf.Abs(dir.x) >= Mathf.Abs(dir.y)) {
            Direction = dir.x > 0 ? Vector2.right : Vector2.left;
        } else {
            Direction = dir.y > 0 ? Vector2.up : Vector2.down;
        }

        transform.rotation = GetRotationForDirection(Direction);
    }

    // Update is called once per frame
    private void Update() {
        if (Dying || SnakeGameHandler.Instance.IsGameOver()) {
            return;
        }


        _moveTimer += Time.deltaTime;
        if (_moveTimer >= OneCellDuration()) {
            _moveTimer = 0;
            Move();
        }
    }

    float OneCellDuration() {
        return 1 / _monsterSpeed;
    }

    void Move() {
        SnakeGameHandler.Instance.MovePiece(this, OneCellDuration());
        CheckTargetDir();
    }

    public override void OnTouchPiece(SnakePiece snakePiece) {
        if (Dying) {
            return;
        }

        GameObject toColliderGameObject = snakePiece.gameObject;

        SnakeFood f = toColliderGameObject.GetComponent<SnakeFood>();
        if (f != null) {
            f.OnEaten();
            CheckTargetDir();
        } else {
            SnakeBonus b = toColliderGameObject.GetComponent<SnakeBonus>();
            if (b != null) {
                b.Destroy();
            } else {
                if (toColliderGameObject.GetComponent<SnakePart>() != null ||
                    toColliderGameObject.transform.CompareTag("SnakeWall")) {
                    // Only collisions with the snake count toward the monsters achievement.
                    if (toColliderGameObject.GetComponent<SnakePart>()) {
                        AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Monsters, 1);
                    }

                    OnDeath();
                    SnakeGameHandler.Instance.Monsters.Remove(gameObject);
                }
            }
        }
    }

    public void OnDeath() {
        Dying = true;

        Animator anim = GetComponent<Animator>();
        anim.SetBool("hit", true);
    }
}
