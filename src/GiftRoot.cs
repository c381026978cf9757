/*
 * Hosts the gift panels. Enabling selects the first panel, registers a back action that destroys
 * this object, and turns pet gestures off. Disabling turns gestures back on and auto-opens any
 * gift still held by a panel's GiftListPanel. It then clears that gift so it is not opened twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftRoot : MonoBehaviour
{
    public List<GiftPanelControler> Panels;
    
    private void OnEnable()
    {
        // Panels must hold at least one entry.
        Panels[0].OnClic();
        
        if(GlobalInputManager.Instance != null)
        {
            GlobalInputManager.Instance.OnBack(QuitGift);
        }
        
        if(PetGestures.Instance != null)
        {
            PetGestures.Instance.Activate(false);            
        }
    }

    private void OnDisable()
    {
        if(PetGestures.Instance != null)
        {
            PetGestures.Instance.Activate(true);            
        }
        
        foreach (var panel in Panels)
        {
            // Searches PanelToActivate and its children for the list panel.
            var panelSwitcher = panel.PanelToActivate.GetComponentInChildren<GiftListPanel>();
            if (panelSwitcher != null && panelSwitcher.Gift != null)
            {
                panelSwitcher.Gift.AutoOpen();
                panelSwitcher.Gift = null;
            }
        }
    }

    public void DisableAllPanel()
    {
        foreach (var panel in Panels)
        {
            panel.SetSelected(false);
        }
    }

    public void QuitGift()
    {
        Destroy(gameObject);
    }


    public void SetButtonActive(bool b)
    {
        foreach (var panel in Panels)
        {
            panel.SetActive(b);
        }
    }
}
