/*
 * Displays the selected garden pet: its name, its animation and, in actions mode, the GardenMru
 * panel. InitWith builds PetData from the garden pet and points all four Mru callbacks back at its
 * own display methods. It then picks a view: garden mode shows only the pet, while actions mode
 * chooses between actions, a running mission or a gift based on the pet's mission state. Creating
 * a mission leads to the mission view, while buying a slot, retrieving a gift or deleting a
 * mission return to the actions view.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

public class GardenPetHandler : MonoBehaviour
{
    public Text               PetName;
    public PetAnimation       Pet;
    public GardenMru          Mru;
    
    public void InitWith(GardenPet pet)
    {
        var dialog = GetComponentInParent<GardenDialog>();
        PetName.text = pet.Creation.Name;
        var data = new PetData();
        data.FromGarden(pet);
        var petData = new PetDataController();
        petData.PetData = data;
        Pet.Enabled = true;
        Pet.Init(petData);

        Mru.OnSlotBought = DisplayMruActions;
        Mru.OnGiftRetrieved = DisplayMruActions;
        Mru.OnMissionCreated = DisplayMruMission;
        Mru.OnMissionDeleted = DisplayMruActions;

        // Any mode other than Actions is treated as garden mode.
        if (dialog.Mode != GardenDialogMode.Actions) GardenMode();
        else MruMode(pet);
    }

    private void GardenMode()
    {
        Pet.gameObject.SetActive(true);
        Mru.gameObject.SetActive(false);
    }

    private void MruMode(GardenPet pet)
    {
        Mru.InitWith(pet);
        Mru.gameObject.SetActive(true);
        var mission = GardenMissionManager.Instance.Missions().Find((m) => m.Pet == pet.Uid);
        // With no mission the actions view is shown, an unfinished mission shows the timers, and
        // an ended mission shows the gift.
        if (mission == null) DisplayMruActions();
        else if (!mission.Ended()) DisplayMruMission();
        else DisplayMruGift();
    }

    private void DisplayMruActions()
    {
        var missions = GardenMissionManager.Instance.Missions();
        // When the missions in use reach the user's slot count, the buy view replaces the actions.
        // For example, with 3 slots and 3 missions the buy view is shown.
        if (missions.Count >= User.Instance.GardenSlots) DisplayMruBuy();
        else
        {
            Pet.gameObject.SetActive(true);
            Mru.SwitchToActions();
        }
    }

    private void DisplayMruBuy()
    {
        Pet.gameObject.SetActive(false);
        Mru.SwitchToBuy();
    }

    private void DisplayMruMission()
    {
        Pet.gameObject.SetActive(false);
        Mru.SwitchToMission();
    }

    private void DisplayMruGift()
    {
        Pet.gameObject.SetActive(false);
        Mru.SwitchToGift();
    }

    public void Hide()
    {
        // Clears the name and hides both the pet and the panel.
        PetName.text = string.Empty;
        Pet.gameObject.SetActive(false);
        Mru.gameObject.SetActive(false);
    }
}
