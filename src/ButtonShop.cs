using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Open the shop when clicking on this component.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonShop : MonoBehaviour
{
	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OpenShop);
	}

	/// <summary>
	/// Every click instantiates a new shop, and nothing checks whether one is already open.
	/// </summary>
	static void OpenShop()
	{
		Instantiate(GameHandler.Instance.ShopPrefab);
	}
}
