/*
 * Registers a back-input handler that destroys this dialog.
 */
using UnityEngine;

public class FriendsDialog : MonoBehaviour
{
    private void Awake()
    {
        GlobalInputManager.Instance.OnBack(() => Destroy(gameObject));
    }
}
