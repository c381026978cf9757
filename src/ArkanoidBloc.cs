/*
 * Models one brick of the Arkanoid mini-game. Assigning ArkanoidBlocType sets the sprite and tint,
 * and switches on the same field pick the extra hits the brick absorbs, its base score and its
 * destruction effect. Collisions arrive in OnCollisionEnter2D, while bullets and bomb blasts call
 * Hit directly. Hit advances a cracked overlay sprite and, once the lost hits exceed GetLife,
 * awards combo-scaled points, tells ArkanoidGameHandler and destroys the object. While a Bomb
 * bonus is held in ArkanoidGameHandler.ActiveBonuses, a ball contact also spends a charge and hits
 * the nearby bricks.
 */
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using UnityEngine;

public class ArkanoidBloc : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;

    public SpriteRenderer BrokenSpriteRenderer;

    public List<Sprite> BrokenSprites = new List<Sprite>();

    [SerializeField]
    private Sprite WhiteSprite;

    [SerializeField]
    private Sprite GreenSprite;

    [SerializeField]
    private Sprite MagentaSprite;

    [SerializeField]
    private Sprite BlueSprite;

    [SerializeField]
    private Sprite YellowSprite;

    [SerializeField]
    private Sprite RedSprite;

    private ArkanoidBlocType _arkanoidBlocType;

    /// <summary>
    /// Hits taken so far. The brick breaks on the hit that makes this exceed GetLife, and the count
    /// also offsets which cracked sprite is shown.
    /// </summary>
    private int _lifeLost;

    public ArkanoidBlocType ArkanoidBlocType
    {
        get
        {
            return _arkanoidBlocType;
        }
        set
        {
            // The setter re-applies the sprite and tint at once, so code that lays out bricks only
            // needs to assign this property after instantiating the prefab.
            _arkanoidBlocType = value;
            InitColor();
        }
    }

    public GameObject DestroyFXGreen;

    public GameObject DestroyFXPurple;

    public GameObject DestroyFXBlue;

    public GameObject DestroyFXYellow;

    public GameObject DestroyFXRed;

    public GameObject DestroyFXSilver;

    public GameObject DestroyFXGold;

    public GameObject DestroyFXDiamond;

    public GameObject BumpFX;

    public GameObject BombFX;

    /// <summary>
    /// Set on the breaking hit. Unity defers Destroy to the end of the frame, so without this flag
    /// further Hit calls in that frame would award score and spawn effects again.
    /// </summary>
    private bool _destroyed;

    /// <summary>
    /// Extra hits the brick absorbs before breaking. Colour bricks return 0 and break on the first
    /// hit, while Diamond returns 3 and breaks on the fourth.
    /// </summary>
    private int GetLife()
    {
        switch (_arkanoidBlocType)
        {
            case ArkanoidBlocType.Silver:
                return 1;
            case ArkanoidBlocType.Gold:
                return 2;
            case ArkanoidBlocType.Diamond:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Metal types reuse a colour sprite under a fixed tint whose alpha comes from Random.value, so
    /// bricks of the same type can differ. Colour types show their sprite untinted, and a type with
    /// no case leaves the renderer unchanged.
    /// </summary>
    private void InitColor()
    {
        Color pureWhite = new Color(1f, 1f, 1f, 1f);

        switch (_arkanoidBlocType)
        {
            case ArkanoidBlocType.Green:
                SpriteRenderer.sprite = GreenSprite;
                SpriteRenderer.color = pureWhite;
                break;
            case ArkanoidBlocType.Purple:
                SpriteRenderer.sprite = MagentaSprite;
                SpriteRenderer.color = pureWhite;
                break;
            case ArkanoidBlocType.Blue:
                SpriteRenderer.sprite = BlueSprite;
                SpriteRenderer.color = pureWhite;
                break;
            case ArkanoidBlocType.Yellow:
                SpriteRenderer.sprite = YellowSprite;
                SpriteRenderer.color = pureWhite;
                break;
            case ArkanoidBlocType.Red:
                SpriteRenderer.sprite = RedSprite;
                SpriteRenderer.color = pureWhite;
                break;
            case ArkanoidBlocType.Silver:
                SpriteRenderer.sprite = WhiteSprite;
                SpriteRenderer.color = new Color(0.15f, 0f, 0.8f, Random.value);
                break;
            case ArkanoidBlocType.Gold:
                SpriteRenderer.sprite = YellowSprite;
                SpriteRenderer.color = new Color(.2f, .35f, .85f, Random.value);
                break;
            case ArkanoidBlocType.Diamond:
                SpriteRenderer.sprite = BlueSprite;
                SpriteRenderer.color = new Color(.15f, .3f, .9f, Random.value);
                break;
        }
    }

    private int GetScore()
    {
        switch (_arkanoidBlocType)
        {
            case ArkanoidBlocType.Green:
                return 10;
            case ArkanoidBlocType.Purple:
                return 20;
            case ArkanoidBlocType.Blue:
                return 30;
            case ArkanoidBlocType.Yellow:
                return 40;
            case ArkanoidBlocType.Red:
                return 50;
            case ArkanoidBlocType.Silver:
                return 100;
            case ArkanoidBlocType.Gold:
                return 200;
            case ArkanoidBlocType.Diamond:
                return 300;
        }
        return 0;
    }

    /// <summary>
    /// Every collision plays the hit sound and counts as a hit. The blast also needs the other body
    /// to carry ArkanoidBall and a Bomb entry in ActiveBonuses; that entry's value is a charge,
    /// reduced by one per blast and removed by the handler once it reaches zero or below.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_BrickHit");
        Hit();
        if (collisionInfo.gameObject.GetComponent<ArkanoidBall>() && ArkanoidGameHandler.Instance.HasActiveBonus(ArkanoidBonusType.Bomb))
        {
            AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_BonusExplode");
            ArkanoidGameHandler.Instance.ActiveBonuses[ArkanoidBonusType.Bomb]--;
            Instantiate(BombFX, transform.position, Quaternion.identity);
            // The 0.2-unit circle also returns this brick's own collider, which is skipped.
            // Neighbours get Hit directly rather than a collision, so one blast never sets off
            // another.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, .2f);
            cols.ForEach(c =>
            {
                if (c.gameObject == gameObject)
                {
                    return;
                }
                ArkanoidBloc arkanoidBloc = c.gameObject.GetComponent<ArkanoidBloc>();
                if (arkanoidBloc)
                {
                    arkanoidBloc.Hit();
                }
            });
        }
    }

    public void Hit()
    {
        if (_destroyed)
        {
            return;
        }

        Instantiate(BumpFX, transform.position, Quaternion.identity);
        // The index maps the last GetLife hits onto the tail of BrokenSprites. With 3 sprites, a
        // Diamond shows 0, 1 and 2 on its first three hits; the fourth hit gives index 3, which is
        // out of range, so the sprite is kept while the brick breaks. A colour brick starts at
        // index 3 and shows none.
        int spriteIndex = (BrokenSprites.Count - GetLife()) + _lifeLost;
        if (BrokenSprites.Count > spriteIndex)
        {
            BrokenSpriteRenderer.sprite = BrokenSprites[spriteIndex];
        }

        _lifeLost++;
        if (_lifeLost > GetLife())
        {
            AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_StoneBrickHit");
            _destroyed = true;
            Instantiate(GetDestroyBlocFx(), transform.position, Quaternion.identity);
            int score = GetScore();
            int combo = ArkanoidGameHandler.Instance.Combo;
            // Combo is read before OnBlockDestroyed raises it, so this brick's own break is not
            // yet counted. A Red brick scores 150 at Combo 3 and keeps its base 50 at Combo 0.
            if (combo > 0)
            {
                score *= combo;
            }
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, score);
            CommonMiniGameHandler.Instance.Score += score;
            // The handler is notified before Destroy, and destruction waits for the end of the
            // frame, so the handler can still read this brick's position to drop a bonus there.
            ArkanoidGameHandler.Instance.OnBlockDestroyed(this);
            Destroy(gameObject);
        }
    }

    public GameObject GetDestroyBlocFx()
    {
        switch (_arkanoidBlocType)
        {
            case ArkanoidBlocType.Green:
                return DestroyFXGreen;
            case ArkanoidBlocType.Purple:
                return DestroyFXPurple;
            case ArkanoidBlocType.Blue:
                return DestroyFXBlue;
            case ArkanoidBlocType.Yellow:
                return DestroyFXYellow;
            case ArkanoidBlocType.Red:
                return DestroyFXRed;
            case ArkanoidBlocType.Silver:
                return DestroyFXSilver;
            case ArkanoidBlocType.Gold:
                return DestroyFXGold;
            case ArkanoidBlocType.Diamond:
                return DestroyFXDiamond;
        }
        return null;
    }
}
