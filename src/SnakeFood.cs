/*
 * Food piece: when eaten it plays a sound and effect, has the handler spawn its replacement, then
 * flags itself dying and destroys its object.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class SnakeFood : SnakePiece {
    public int Score;
    public int PartCount = 1;

    public GameObject DestroyFx;
    public SnakeFoodType FoodType;

    public void OnEaten() {
        AudioManager.Play("event:/GUI/GUI_Poo");
        Instantiate(DestroyFx, transform.position, Quaternion.identity);
        SnakeGameHandler.Instance.SpawnFood(this);
        Dying = true;
        Destroy(gameObject);
    }

    public override void OnTouchPiece(SnakePiece snakePiece) {
    }
}
