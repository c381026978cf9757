/*
 * Selecting shows the selection object, punches the egg's scale and then loops a slow jump in
 * place; unselecting hides the selection object and rewinds the egg's tweens.
 */
using UnityEngine;
using DG.Tweening;

public class EggCreationButton : MonoBehaviour
{
    public RectTransform Egg;
    public GameObject SelectionGO;
    public bool Selected;

    private float _startDate;

    private void Start()
    {
        _startDate = Time.time;
    }

    public void Unselect()
    {
        Selected = false;
        SelectionGO.SetActive(false);

        Egg.DORewind(true);
    }

    public void Select()
    {
        Selected = true;
        Egg.DOKill();

        SelectionGO.SetActive(true);

        Egg.DOPunchScale(Vector3.one * 0.1f, 0.5f).OnComplete(() =>
        {
            Egg.DOLocalJump(Egg.localPosition, 10f, 1, 3f).SetEase(Ease.InOutSine).SetLoops(-1);
        });
    }
}
