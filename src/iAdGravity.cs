using UnityEngine;

	/// <summary>
	/// iAd Banner's vertical Gravity 
	/// </summary>
	public enum iAdGravity{
		/// <summary>
		/// TOP is 0 and therefore the default gravity.
		/// </summary>
		TOP,
		BOTTOM
	}
