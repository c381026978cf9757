/*
 * A single evolution type toggle: clicking flips its state and reports the new state and its type
 * to EvolutionRoot, while SetOn alone only updates the visuals.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EvolutionToggleButton : MonoBehaviour
{
	public EvolutionRoot EvoRoot;
	public EvolutionType Type;
	public GameObject OnFeedback;
	public Image IconImage;

	public bool AllowTween;

	private bool m_isOn;

	public void Awake()
	{
	}


	public void ChangeSprite(Sprite sprite)
	{
		IconImage.sprite = sprite;
	}

	public void OnToggle()
	{
		SetOn(!m_isOn);
		EvoRoot.ClicOnEvolutionToogle(m_isOn, Type);
	}

	public void SetOn(bool on)
	{
		m_isOn = on;
		// With tweening allowed, on grows to 1.3 scale and off returns to 1; the feedback object
		// follows the state either way.
		if (AllowTween)
		{
			if (on)
			{
				var sequence = DOTween.Sequence();
				sequence.Append(transform.DOScale(Vector3.one * 1.3f, 0.3f).SetEase(Ease.OutBounce, 2f, 0f));
			}
			else
			{
				var sequence = DOTween.Sequence();
				sequence.Append(transform.DOScale(Vector3.one * 1f, 0.3f).SetEase(Ease.OutBounce, 2f, 0f));
			}
		}

		OnFeedback.SetActive(m_isOn);
	}
}
