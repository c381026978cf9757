using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The money panel of the tutorial: the kamas given to the player, less the soap once it is
/// bought.
/// </summary>
public class TutoMoney : MonoBehaviour
{
    public Text TxtKamas;
    public int Kamas;
    public int SoapPrice;

    private bool _soapBuyed;

    public bool SoapBuyed
    {
        get { return _soapBuyed; }
        set
        {
            _soapBuyed = value;
            TxtKamas.text = (value ? Kamas - SoapPrice : Kamas).ToString();
        }
    }

    /// <summary>
    /// Starts or stops the panel's bump, shown while the kamas arrive.
    /// </summary>
    public void Bump(bool enable)
    {
        transform.DOKill();
        transform.localScale = Vector3.one;

        if (enable)
        {
            TxtKamas.text = Kamas.ToString();
            transform.DOScale(1.1f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
