/// <summary>
/// Shared constants: layer mask values that are each a single power of two, a UI ordering layer
/// name, the versus minigame level and the garden slot cap.
/// </summary>
public class PetConstants
{
	public const int UILayerMask = 32;
	public const int PetLayerMask = 256;
	public const int PooLayerMask = 512;
	public const int BackgroundLayerMask = 1024;
	public const int BottomDecorationLayerMask = 4096;
	public const int TopDecorationLayerMask = 8192;

	public const string UIOrderingLayerName = "FrontUI";

    public const int VersusMiniGameLevel = 4;

    public const int GardenMaxSlots = 5;
}
