/*
 * Serializable treatment item whose beauty and dirtiness bonus overrides return the two values
 * held in its soap data.
 */
using System;
using UnityEngine;

[Serializable]
public class TreatmentItemInfo : ItemInfo
{
	[Serializable]
	public struct SoapData
	{

		public int DirtinessLoss;

		public int BeautyBonus;
	}

	public TreatmentType TreatmentType;
	public SoapData AdditionnalData;

	public override int BonusBeauty()
	{
		return AdditionnalData.BeautyBonus;
	}

	public override int BonusDirtiness()
	{
		return AdditionnalData.DirtinessLoss;
	}
}
