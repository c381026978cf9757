/*
 * Shows the child, adult and mature sprites of one evolution line for a pet and darkens the ages
 * not yet unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionRibbon : MonoBehaviour {

    public Image ChildImage;
    public Image AdultImage;
    public Image MatureImage;

    public EvolutionType EvoType;

    public void ChangeSprites(PetType currentType)
    {
        string evoName = EvolutionInformationPanel.GetEvoName(EvoType);
        // Paths follow textures/Pets/<AnimName>/<age folder>/<AnimName>_<evo name>_<age suffix>,
        // with enfant, adulte or mature as both folder and suffix. A missing resource leaves the
        // sprite null.
        ChildImage.sprite = Resources.Load<Sprite>("textures/Pets/" + currentType.AnimName + "/enfant/" + currentType.AnimName + "_" + evoName + "_enfant");
        AdultImage.sprite = Resources.Load<Sprite>("textures/Pets/" + currentType.AnimName + "/adulte/" + currentType.AnimName + "_" + evoName + "_adulte");
        MatureImage.sprite = Resources.Load<Sprite>("textures/Pets/" + currentType.AnimName + "/mature/" + currentType.AnimName + "_" + evoName + "_mature");
    }

    public void SetBlack()
    {
        SetEvolutionUnlocked(AgeType.CHILD, false);
        SetEvolutionUnlocked(AgeType.ADULT, false);
        SetEvolutionUnlocked(AgeType.MATURE, false);
    }

    public void SetEvolutionUnlocked(AgeType age, bool enable)
    {
        switch (age)
        {
            case AgeType.CHILD:
                // White leaves the sprite as drawn and black turns it into a silhouette. Any age
                // other than these three is ignored.
                ChildImage.color = enable ? Color.white : Color.black;
                break;
            case AgeType.ADULT:
                AdultImage.color = enable ? Color.white : Color.black;
                break;
            case AgeType.MATURE:
                MatureImage.color = enable ? Color.white : Color.black;
                break;
        }
    }
}
