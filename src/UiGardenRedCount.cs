/*
 * Once per second, shows the count of finished garden missions on the inherited badge, or hides it
 * through alpha when there are none.
 */
using DG.Tweening.Core;

public class UiGardenRedCount : UiRedCount {
    protected override  void Awake ()
    {
        base.Awake ();
        InvokeRepeating ("UpdateFlappy", 0, 1f);
    }

    private void UpdateFlappy ()
    {
        var finish = GardenMissionManager.Instance.FinishCount ();
        if (finish <= 0) {
            Cg.alpha = 0;
            return;
        }
        
        Cg.alpha = 1;
        Count = finish;
    }
}
