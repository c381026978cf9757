/*
 * A clickable gift that opens once, on a click or half a second after AutoOpen. On opening it
 * grants its queued items to the inventory and plays a staggered reveal. Items jump out of the box
 * first. Then kama and gem icons fly to the money panel while its counters tick up, and any tokens
 * jump out last. In tutorial mode Init queues four random food items and a full-energy treatment,
 * and the money, token and analytics steps are skipped. At the end the account is saved, the gift
 * fades and is destroyed after one second, and OnEnd is invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DailyGift : MonoBehaviour, IPointerClickHandler {
    public struct GiftItem {
        public Item Item;
        public GameObject ItemGo;
    }

    private const int RandomMaxCount = 4;

    public SpriteRenderer GiftSprite;

    public UiMoneyController UiMoneyController;

    [HideInInspector]
    public Action OnEnd;

    /// <summary>
    /// Set on the first open so that later clicks, or an AutoOpen after a click, do nothing.
    /// </summary>
    private bool _activated;

    public Sprite KamaSprite;

    public Sprite GemSprite;

    /// <summary>
    /// Filled through AddItem before opening. Each entry pairs the granted item with the hidden
    /// sprite object that flies out for it.
    /// </summary>
    private readonly List<GiftItem> _items = new List<GiftItem>();

    private GameObjectPooler _objectPooler;

    /// <summary>
    /// When false the reveal still plays, but nothing is added to the inventory.
    /// </summary>
    [HideInInspector]
    public bool GiveItems = true;

    public bool TutoMode;

    public Sprite TokenSprite;

    /// <summary>
    /// These amounts are only animated here. PlayMoneyText expects the money labels to already show
    /// the new totals.
    /// </summary>
    [Header("REwards")]
    public int kamasWon;

    public int GemWon;

    public int TokenWon;

    /// <summary>
    /// Runs on the first click, not on Awake. The money panel is looked up by its object name, so
    /// it must exist in the scene at that moment.
    /// </summary>
    void Init() {
        UiMoneyController = GameObject.Find("pnl_money").GetComponent<UiMoneyController>();
        _objectPooler = GetComponent<GameObjectPooler>();
        if (TutoMode)
        {
            const int itemCount = 4;
            for (int i = 0; i < itemCount; i++) {
                var info = ItemManager.Instance.GetRandomItemForHungriness(50);
                AddItem(info);
            }

            var treatment = ItemManager.Instance.GetTreatment(TreatmentType.FullEnergy);
            AddItem(treatment);
        }
    }

    /// <summary>
    /// Wraps the item id as an item with quantity 1 and prepares its sprite. An id that
    /// Item.CreateItem cannot resolve is logged and skipped, so the gift simply holds one item
    /// fewer.
    /// </summary>
    public void AddItem(ItemInfo itemInfo) {
        int gift = itemInfo.ItemId;
        Item item = Item.CreateItem(gift);
        if (item == null) {
            Debug.LogError("[Daily Gift] Unknown item id = " + gift);
            return;
        }

        item.Quantity = 1;
        GiftItem giftItem = new GiftItem {
            Item = item
        };
        GameObject itemGo = CreateGiftGo(item.GetItemInfo().Icon, gift);
        giftItem.ItemGo = itemGo;
        _items.Add(giftItem);
    }

    /// <summary>
    /// The new object sits 0.1 units along +z from the gift and starts at scale zero, so it stays
    /// invisible until MakeGiftFly scales it up.
    /// </summary>
    GameObject CreateGiftGo(Sprite sprite, int itemInfoItemId = 0) {
        var item = new GameObject {
            name = "Gift" + itemInfoItemId
        };
        item.AddComponent<SpriteRenderer>().sprite = sprite;
        item.transform.position = transform.position + Vector3.forward * 0.1f;
        item.transform.localScale = Vector3.zero;
        return item;
    }


    private void Update() {
    }

    /// <summary>
    /// AutoOpenRoutine calls this with null, which is fine because eventData is never read.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (_activated) {
            return;
        }
        Init();
        _activated = true;
        StartCoroutine(PlayFeedbacks());
    }

    IEnumerator PlayFeedbacks() {
        float baseGiftScale = transform.localScale.x;
        var itemIDGiven = new List<int>();
        // The Animator is turned off before DOTween changes this transform's scale.
        GetComponent<Animator>().enabled = false;
        foreach (var gift in _items) {
            Item item = gift.Item;
            // Each queued item is granted, including repeats that are not animated below.
            if (GiveItems) {
                Inventory.Instance.AddItem(item.ItemId, item.Quantity);
            }
            ItemInfo info = gift.Item.GetItemInfo();
            // Once an item whose QuantityIslevel() is true has been shown, later entries with the
            // same id skip the animation and its 0.25 s wait. Two such identical items give one
            // flight but two grants. Other items animate every time.
            if (itemIDGiven.Contains(info.ItemId)) {
                continue;
            }
            if (info.QuantityIslevel()) {
                itemIDGiven.Add(gift.Item.ItemId);
            }

            transform.DOPunchScale(Vector3.one * 0.1f, 0.25f);
            StartCoroutine(MakeGiftFly(gift.ItemGo));
            yield return new WaitForSeconds(0.25f);
        }
        transform.DOScale(new Vector3(baseGiftScale, baseGiftScale, 1), 0.125f);
        yield return new WaitForSeconds(0.25f);

        if (!TutoMode)
        {
            // Kamas finish before gems start, because each nested coroutine is awaited.
            yield return StartCoroutine(PlayTotalMoneyGain(UiMoneyController.KamaText, KamaSprite, kamasWon));
            yield return StartCoroutine(PlayTotalMoneyGain(UiMoneyController.GemsText, GemSprite, GemWon));
            // All tokens launch in the same frame and end at half size, and a single 0.25 s wait
            // follows.
            for (int i = 0; i < TokenWon; i++)
            {
                transform.DOPunchScale(Vector3.one*0.1f, 0.25f);
                var tokenGo = CreateGiftGo(TokenSprite);
                StartCoroutine(MakeGiftFly(tokenGo, 0.5f));
            }
            yield return new WaitForSeconds(0.25f);

            // The analytics event records the pet's age as the gift's day.
            DataAnalyzeManager.Instance.Send(
                new OpenGift
                {
                    Day = GameHandler.Instance.PetDataController.Age
                }
            );
        }

        SaveManager.Instance.SaveAccount();

        // The one-second fade matches the Destroy delay. OnEnd runs right away, while the fade is
        // still playing.
        DOTween.ToAlpha(() => GiftSprite.color, x => GiftSprite.color = x, 0, 1);
        Destroy(gameObject, 1f);

        if (OnEnd != null) {
            OnEnd();
        }
    }

    /// <summary>
    /// At most 100 icons are spawned. Each is spaced by 2 / gain, clamped to 0.01..1 s. With a gain
    /// of 250 the count is capped to 100, giving 0.02 s per icon. With a gain of 1, the value 2
    /// clamps to 1 s. The text counter gets the unclamped 2 / gain, so with a gain of 1 it waits 2
    /// s while the icon takes 1 s.
    /// </summary>
    IEnumerator PlayTotalMoneyGain(Text toText, Sprite sprite, int gain) {
        float baseTotalTime = 2f;
        int totalGain = gain;
        gain = Math.Min(gain, 100);
        float timing = Mathf.Min(1f, Mathf.Max(0.01f, baseTotalTime / gain));
        // The coin loop keeps playing until the last icon has been launched.
        EventInstance audioLoop = AudioManager.Play("event:/GUI/GUI_CoinLoop");

        StartCoroutine(PlayMoneyText(toText, gain, totalGain, baseTotalTime / gain));
        for (int i = 0; i < gain; i++) {
            yield return StartCoroutine(PlayMoneyGain(toText, sprite, timing, i));
        }
        AudioManager.Get().StopSnapshot(audioLoop);
    }

    /// <summary>
    /// Rewinds the label by the full gain, adds 1 per step for the capped count, then snaps to the
    /// exact total. A label of 1250 with a gain of 250 shows 1000, ticks up to 1100, and ends at
    /// 1250.
    /// </summary>
    IEnumerator PlayMoneyText(Text toText, int gain, int totalGain, float time) {
        int previous = int.Parse(toText.text) - totalGain;
        toText.text = previous.ToString();
        for (int i = 0; i < gain; i++) {
            toText.text = (int.Parse(toText.text) + 1).ToString();
            yield return new WaitForSeconds(time);
        }
        toText.text = (previous + totalGain).ToString();
    }

    /// <summary>
    /// Takes an icon from the pool and starts it 3.5 units above the gift at a random x offset in
    /// -0.5..0.5, fully transparent. It fades in over 0.05 s, moves for 0.5 s to the label, fades
    /// out from 0.4 s, and is deactivated back into the pool. The panel punch is delayed 0.6 s,
    /// just after the move ends.
    /// </summary>
    IEnumerator PlayMoneyGain(Text toText, Sprite sprite, float timing, int index) {
        transform.DOPunchScale(Vector3.one * 0.1f, timing);
        toText.transform.parent.DOPunchScale(Vector3.one * 0.1f, timing).SetDelay(0.6f);
        var moneyGo = _objectPooler.GetPooledObject();
        moneyGo.name = "Money " + index;
        Vector3 kamaPos = new Vector3(Random.Range(-0.5f, 0.5f), 3.5f, -1);
        Transform moneyGoTransform = moneyGo.transform;
        moneyGoTransform.SetParent(transform);
        moneyGoTransform.localScale = Vector3.one;
        moneyGoTransform.localPosition = transform.localPosition + kamaPos;
        var moneyImage = moneyGo.GetComponent<SpriteRenderer>();
        moneyImage.sprite = sprite;
        moneyImage.color = new Color(1, 1, 1, 0);
        moneyGo.SetActive(true);
        DOTween.Sequence()
            .Insert(0, moneyGoTransform.DOMove(toText.transform.position, 0.5f))
            .Insert(0, moneyImage.DOFade(1, 0.05f))
            .Insert(0.4f, moneyImage.DOFade(0, 0.1f))
            .OnComplete(() => {
                moneyGo.SetActive(false);
            }).Play();

        // Waiting the per-icon timing is what staggers the icons.
        yield return new WaitForSeconds(timing);
    }

    /// <summary>
    /// Restarts from the gift and jumps once over 1 s, between 2 and 2.5 units high, to a random
    /// point within 2 units. The target is moved only upward and 0.2 toward -z. Scaling up takes
    /// 0.5 s, and the 0.25 s fade-out starts at 0.5 s, so the sprite has vanished before the jump
    /// lands.
    /// </summary>
    IEnumerator MakeGiftFly(GameObject itemGo, float finalScale = 1f) {
        AudioManager.Play("event:/GUI/GUI_BonusGen");
        var spriteRenderer = itemGo.GetComponent<SpriteRenderer>();
        GameObject go = itemGo;
        go.transform.position = transform.position + Vector3.forward * 0.1f;
        Vector3 endValue = go.transform.position;
        Vector2 vector2 = Random.insideUnitCircle * 2;
        float jumpPower = UnityEngine.Random.Range(2f, 2.5f);
        endValue.x += vector2.x;
        endValue.y += Mathf.Abs(vector2.y); // Cannot go negative
        endValue.z -= 0.2f;
        Debug.Log(string.Concat(new object[]
        {
            "JUMP FROM ",
            go.transform.position,
            " TO ",
            endValue
        }));

        go.transform.DOScale(finalScale * Vector3.one, 0.5f);
        go.transform.DOJump(endValue, jumpPower, 1, 1f);
        yield return new WaitForSeconds(0.5f);
        DOTween.ToAlpha(() => spriteRenderer.color, x => spriteRenderer.color = x, 0f, 0.25f);
    }

    public void AutoOpen() {
        StartCoroutine(AutoOpenRoutine());
    }

    public void TryShowTuto() {
        StartCoroutine(TutoCoroutine());
    }

    /// <summary>
    /// After half a second, shows tutorial 8 unless it is done. When it is closed, DailyTuto2 shows
    /// the next step and unlocks tutorial 3.
    /// </summary>
    IEnumerator TutoCoroutine() {
        yield return new WaitForSeconds(0.5f);
        if (!User.Instance.IsTutorialDone(8)) {
            User.Instance.ShowTutorial(8, 56, DailyTuto2, GameHandler.Instance.PetDataController.Name);
        }
    }

    void DailyTuto2() {
        User.Instance.ShowTutorial(8, 57, () => {
            User.Instance.UnlockTuto(3);
        });
    }

    /// <summary>
    /// Goes through the same path as a click, so the _activated guard still applies.
    /// </summary>
    public IEnumerator AutoOpenRoutine() {
        yield return new WaitForSeconds(0.5f);
        OnPointerClick(null);
    }
}
