using UnityEngine;

/// <summary>
/// One dropping of the pet in the main scene, at a position kept in the pet's save. Its tap
/// gesture (TouchScript's OnTap message) cleans it. Disabling the component turns the cleaning off.
/// </summary>
public class Poo : MonoBehaviour
{
    /// <summary>
    /// The saved position this dropping shows, as held in PetDataController.PooPositions.
    /// </summary>
    public SerializableVector3 Position { get; private set; }

    private GameObject _clip;

    public void Init(SerializableVector3 position, GameObject clipPrefab)
    {
        Position = position;
        SetAnimation(clipPrefab);
    }

    /// <summary>
    /// Replaces the shown clip, for example when another poo decoration is equipped.
    /// </summary>
    public void SetAnimation(GameObject clipPrefab)
    {
        if (_clip != null)
        {
            Destroy(_clip);
        }

        _clip = Instantiate(clipPrefab, transform, false);
    }

    public void OnTap()
    {
        if (!enabled)
        {
            return;
        }

        PooManager.Instance.RemovePoo(this);
    }
}
