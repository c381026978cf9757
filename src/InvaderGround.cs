/*
 * Bursts enemy bullets that reach the ground; player bullets pass through.
 */
using UnityEngine;

public class InvaderGround : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other)
    {
        GameObject obj = other.gameObject;
        InvaderBullet bullet = obj.GetComponent<InvaderBullet>();
        if (bullet != null && bullet.Enemy)
        {
            bullet.Burst();
        }
    }
}
