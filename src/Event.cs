/// <summary>
/// Ids of the analytics events that do not write their id as a number. The events that do use
/// 621, 622 and 625 to 627 (mini-game end and achievement, purchases) and 654 (account
/// achievement); these ids follow on from 630 so none of them collides.
/// </summary>
public enum Event
{
    StepPetLife = 630,
    PetCare = 631,
    PetDress = 632,
    PetUndress = 633,
    PetSleeping = 634,
    PetWakeUp = 635,
    PetRemovePoo = 636,
    PetWish = 637,
    PetWishCare = 638,
    PetRefuseAction = 639,
    TutoStart = 640,
    OpenGift = 641,
    PlayWheel = 642,
    WheelRelaunch = 643,
    VisitFriend = 644,
    VersusStart = 645,
    VersusAccepted = 646,
    VersusRefused = 647,
    VersusResult = 648
}
