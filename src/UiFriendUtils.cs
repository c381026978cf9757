/*
 * Holds static lookups for the friend UI. It provides fixed colours per evolution type, face
 * sprites per breed, and pet icons indexed by breed and evolution type. The sprites are read from
 * GameHandler.Instance.
 */
using System;
using UnityEngine;

public class UiFriendUtils
{
	public static readonly Color ColorNone = new Color32(216, 202, 124, 255);
	public static readonly Color ColorModerate = new Color32(204, 204, 204, 255);
	public static readonly Color ColorFat = new Color32(230, 177, 0, 255);
	public static readonly Color ColorDirty = new Color32(148, 167, 7, 255);
	public static readonly Color ColorBeauty = new Color32(194, 146, 218, 255);
	public static readonly Color ColorBonta = new Color32(157, 198, 182, 255);
	public static readonly Color ColorBrakmar = new Color32(255, 0, 51, 255);
	public static readonly Color NoPetColor = new Color32(255, 80, 80, 255);
	
	/// <summary>
	/// Indexed as [breed, evolution type], with 4 rows of 7 sprites. The table is filled from
	/// GameHandler.Instance when the type initialiser runs, which is no later than the first static
	/// field access, so GameHandler must be ready by then.
	/// </summary>
	private static readonly Sprite[,] PetIconFaces =
	{
		{
			GameHandler.Instance.IconTofuBaby,
			GameHandler.Instance.IconTofuNormal,
			GameHandler.Instance.IconTofuCharming,
			GameHandler.Instance.IconTofuBrakmar,
			GameHandler.Instance.IconTofuDirty,
			GameHandler.Instance.IconTofuFat,
			GameHandler.Instance.IconTofuBonta
		},
		{
			GameHandler.Instance.IconCatBaby,
			GameHandler.Instance.IconCatNormal,
			GameHandler.Instance.IconCatCharming,
			GameHandler.Instance.IconCatBrakmar,
			GameHandler.Instance.IconCatDirty,
			GameHandler.Instance.IconCatFat,
			GameHandler.Instance.IconCatBonta
		},
		{
			GameHandler.Instance.IconBoonBaby,
			GameHandler.Instance.IconBoonNormal,
			GameHandler.Instance.IconBoonCharming,
			GameHandler.Instance.IconBoonBrakmar,
			GameHandler.Instance.IconBoonDirty,
			GameHandler.Instance.IconBoonFat,
			GameHandler.Instance.IconBoonBonta
		},
		{
			GameHandler.Instance.IconDragonBaby,
			GameHandler.Instance.IconDragonNormal,
			GameHandler.Instance.IconDragonCharming,
			GameHandler.Instance.IconDragonBrakmar,
			GameHandler.Instance.IconDragonDirty,
			GameHandler.Instance.IconDragonFat,
			GameHandler.Instance.IconDragonBonta
		}
	};

	public static Sprite BreedFace(int breed)
	{
		// Enum.ToObject accepts any int, so an unknown breed reaches the default case and gets the
		// tofu face.
		switch ((NetworkDrarovioType) Enum.ToObject(typeof(NetworkDrarovioType), breed))
		{
				case NetworkDrarovioType.TOFU: return GameHandler.Instance.FaceTofuPrefab;
				case NetworkDrarovioType.CHACHA: return GameHandler.Instance.FaceChachaPrefab;
				case NetworkDrarovioType.BOON: return GameHandler.Instance.FaceBoonPrefab;
				default: return GameHandler.Instance.FaceTofuPrefab;
		}
	}

	public static Sprite PetIconFace(int breed, int type)
	{
		// A breed outside 0 to 3 or a type outside 0 to 6 throws IndexOutOfRangeException.
		// Example: a pet with no breed or evolution reaches this as (0, 0) and gets the first
		// sprite of the first row.
		return PetIconFaces[breed, type];
	}
	
	public static Color EvolutionColor(int type)
	{
		// Ids not defined in EvolutionType fall through to the default case and throw
		// ArgumentOutOfRangeException.
		switch ((EvolutionType) Enum.ToObject(typeof(EvolutionType), type))
		{
			case EvolutionType.None:
				return ColorNone;
			case EvolutionType.Normal:
				return ColorModerate;
			case EvolutionType.Gorgeous:
				return ColorBeauty;
			case EvolutionType.Evil:
				return ColorBrakmar;
			case EvolutionType.Dirty:
				return ColorDirty;
			case EvolutionType.Fat:
				return ColorFat;
			case EvolutionType.Reflection:
				return ColorBonta;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}
}
