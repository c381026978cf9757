/*
 * Badge that, once a second, adds up pending gift actions and/or the user's tokens, depending on
 * its flags. The CanvasGroup hides it when the total is zero or less.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIGiftRedCount : UiRedCount
{
    public bool Gift;
    public bool Token;
    
    protected override void Awake()
    {
        base.Awake(); 
        // Polling starts immediately and repeats every second.
        InvokeRepeating(nameof(UpdateFlappy),0f,1f);
    }

    private void UpdateFlappy()
    {
        int count = 0;

        if (Gift)
        {
            count += GiftRequestManager.Instance.GameActions().Count;
        }

        if (Token)
        {
            count += User.Instance.Tokens;
        }
        
        
        // While hidden, Count is not updated and keeps its last value.
        if (count <= 0)
        {
            Cg.alpha = 0f;
        }
        else
        {
            Cg.alpha = 1f;
            Count = count;
        }
    }

}
