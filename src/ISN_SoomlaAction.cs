using UnityEngine;

/// <summary>
/// Five action kinds, UPDATE_STATUS zero through GET_FEED four.
/// </summary>
public enum ISN_SoomlaAction
{
	UPDATE_STATUS,
	UPDATE_STORY,
	UPLOAD_IMAGE,
	GET_CONTACTS,
	GET_FEED
}
