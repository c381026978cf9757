using UnityEngine;

/// <summary>
/// Class containing information about the eyes of an M3 piece
/// </summary>
public class M3PieceEye : MonoBehaviour
{
	/// <summary>
	/// Public so the eye objects can be set in the inspector and read by other scripts.
	/// </summary>
	public GameObject LeftEye;
	public GameObject RightEye;
}
