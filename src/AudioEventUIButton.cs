/*
 * Plays one FMOD sound when the Button on this object is clicked and another when the pointer
 * enters it, the hover sound only while the button is interactable and active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioEventUIButton : AudioEventUISelectable, IPointerEnterHandler
{
    [SerializeField]
    protected FMODAsset m_overSoundAsset;

    [SerializeField]
    protected FMODAsset m_clickSoundAsset;

    protected Button m_button;

    private void Awake()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            // The lambda reads m_clickSoundAsset at click time, so later changes to the field
            // still apply.
            button.onClick.AddListener(() => { PlaySound(m_clickSoundAsset);});

            m_button = button;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_button.interactable && m_button.gameObject.activeInHierarchy)
        {
            PlaySound(m_overSoundAsset);
        }
    }
}
