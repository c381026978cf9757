/*
 * Shows the current user's name on the account button when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnPelnerixController : MonoBehaviour
{
	public Button           Btn;
	public TranslatedText   Text;

	void Awake()
    {
		Text.text = User.Instance.Name;
    }
};
