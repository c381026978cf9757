using UnityEngine;

/// <summary>
/// One block of the defences. Enemy bullets burst on it and each hit, from a bullet or an enemy
/// blast, takes one of its LifePoint; at zero it is destroyed. Count holds the blocks alive.
/// </summary>
public class InvaderBloc : MonoBehaviour
{
    public static int Count;

    public int LifePoint = 3;

    private void Awake()
    {
        Count++;
    }

    private void OnDestroy()
    {
        Count--;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        InvaderBullet bullet = other.gameObject.GetComponent<InvaderBullet>();
        // The pet's bullets pass through its own defences.
        if (bullet != null && bullet.Enemy)
        {
            bullet.Burst();
            OnHit();
        }
    }

    public void OnHit()
    {
        if (LifePoint <= 0)
            return;
        LifePoint--;
        if (LifePoint <= 0)
        {
            Destroy(gameObject);
        }
    }
}
