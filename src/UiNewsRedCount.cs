/*
 * Once per second, shows the number of unread news articles on the inherited badge, or hides it
 * through alpha when none are unread.
 */
using UnityEngine.UI;

public class UiNewsRedCount : UiRedCount {
    protected override void Awake ()
    {
        base.Awake ();
        InvokeRepeating ("UpdateFlappy", 0, 1f);
    }

    private void UpdateFlappy ()
    {
        var unread = NewsManager.Instance.Unread ();
        if (unread <= 0) {
            Cg.alpha = 0;
            return;
        }
        
        Cg.alpha = 1;
        Count = unread;
    }
}
