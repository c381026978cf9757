/*
 * Turns integer breed, age and evolution codes into pet sprites loaded from Unity Resources paths.
 * Each public method casts its integers to enums, maps them through the private name switches to
 * path segments, and formats a path under textures/Pets. Baby sprites use a per-breed path with no
 * age or type segment, while the iso and harness sprites live under an Iso folder. Any code
 * outside a switch throws ArgumentOutOfRangeException.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class BetterPetSpriteUtils
{

	/// <summary>
	/// Both AgeName and TypeName run before the baby check, so a bad type code throws even for a
	/// baby. Example: TOFU, CHILD, Gorgeous gives textures/Pets/tofu/enfant/tofu_charmant_enfant.
	/// </summary>
	public static Sprite EvolutionSprite(int iBreed, int iAge, int iType)
	{
		// Enum.ToObject does not check that the value is defined, so an unknown code only fails
		// later, in the switch default.
		NetworkDrarovioType    breed   = (NetworkDrarovioType)Enum.ToObject(typeof(NetworkDrarovioType), iBreed);
		AgeType              age     = (AgeType)Enum.ToObject(typeof(AgeType), iAge);
		EvolutionType        type    = (EvolutionType)Enum.ToObject(typeof(EvolutionType), iType);

		string               slug    = BreedName(breed);
		string               ageslug = AgeName(age);
		string               typeslug = TypeName(type);

		string               res = string.Format("textures/Pets/{0}/{0}_bebe", slug);
		string               resT = string.Format("textures/Pets/{0}/{1}/{0}_{2}_{1}", slug, ageslug, typeslug);

		// Resources.Load returns null when no asset exists at the path, so callers can get a null
		// sprite.
		return age == AgeType.BABY ? Resources.Load<Sprite>(res) : Resources.Load<Sprite>(resT);
	}

	public static Sprite EvolutionIsoSprite(int iBreed, int iType)
	{
		NetworkDrarovioType    breed   = (NetworkDrarovioType)Enum.ToObject(typeof(NetworkDrarovioType), iBreed);
		EvolutionType        type    = (EvolutionType)Enum.ToObject(typeof(EvolutionType), iType);

		string               slug    = BreedName(breed);
		string               typeslug = TypeName(type);

		string               res = string.Format("textures/Pets/Iso/{0}/{0}_{1}", slug, typeslug);

		return Resources.Load<Sprite>(res);
	}


	public static Sprite EvolutionHarnessSprite(int iBreed)
	{
		NetworkDrarovioType    breed   = (NetworkDrarovioType)Enum.ToObject(typeof(NetworkDrarovioType), iBreed);

		string               slug    = BreedName(breed);

		string               res = string.Format("textures/Pets/Iso/{0}/{0}_montilier", slug);

		return Resources.Load<Sprite>(res);
	}



	/// <summary>
	/// Returns the folder and file prefix for a breed. BOON maps to a slug that differs from its
	/// enum name.
	/// </summary>
	private static string BreedName(NetworkDrarovioType breed)
	{
		switch (breed)
		{
			case NetworkDrarovioType.TOFU :
				return "tofu";
			case NetworkDrarovioType.CHACHA :
				return "chacha";
			case NetworkDrarovioType.BOON :
				return "boune";
			case NetworkDrarovioType.DRAGON :
				return "dragon";
			default :
				throw new ArgumentOutOfRangeException();
		}
	}

	private static string AgeName(AgeType age)
	{
		switch (age)
		{
			case AgeType.BABY :
				return "bebe";
			case AgeType.CHILD :
				return "enfant";
			case AgeType.ADULT :
				return "adulte";
			case AgeType.MATURE :
				return "mature";
			// GARDEN shares the MATURE slug, so both ages load the same sprite.
			case AgeType.GARDEN :
				return "mature";
			default :
				throw new ArgumentOutOfRangeException();
		}
	}

	private static string TypeName(EvolutionType type)
	{
		switch (type)
		{
			// None and Normal share one slug and load the same sprite.
			case EvolutionType.None :
				return "mesure";
			case EvolutionType.Normal :
				return "mesure";
			case EvolutionType.Gorgeous :
				return "charmant";
			case EvolutionType.Evil :
				return "brakmarien";
			case EvolutionType.Dirty :
				return "poisseux";
			case EvolutionType.Fat :
				return "ventru";
			case EvolutionType.Reflection :
				return "bontarien";
			default :
				throw new ArgumentOutOfRangeException();
		}
	}

}
