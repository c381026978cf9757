/*
 * Caches animation prefabs loaded from Resources, with one dictionary per kind keyed by the
 * resource path. Each getter builds a path and loads synchronously on first request. It then sets
 * hasIndividualMaterial on the clip settings and returns the cached object on later calls.
 * PreloadPet fills the same pet cache asynchronously, so a later GetPetAnimation finds the entry
 * already present. Pet prefabs carry a GAFMovieClip, while egg, skin and poo prefabs carry a
 * GAFBakedMovieClip.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GAF.Core;

public class AnimationResourceLibrary
{
	public static AnimationResourceLibrary Instance = new AnimationResourceLibrary();

	public Dictionary<string, GameObject> EggAnimations = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> PetAnimations = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> SkinAnimations = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> PooAnimations = new Dictionary<string, GameObject>();

	public GameObject GetPetAnimation(PetType petType, AgeType ageType, string evolutionAnimName)
	{
		string key = GetPath(petType, ageType, evolutionAnimName);
		if (!PetAnimations.ContainsKey(key)) LoadPet(key);
		return PetAnimations[key];
	}

	public IEnumerator PreloadPet(PetType petType, AgeType ageType, string evolutionAnimName)
	{
		string key = GetPath(petType, ageType, evolutionAnimName);
		// The coroutine waits for the load to finish and then writes the entry without checking
		// the cache first, so it replaces any object already stored under that key.
		ResourceRequest loader = Resources.LoadAsync<GameObject>(key);
		yield return loader;
		PetAnimations[key] = loader.asset as GameObject;
		PetAnimations[key].GetComponent<GAFMovieClip>().settings.hasIndividualMaterial = true;
	}

	private string GetPath(PetType petType, AgeType ageType, string evolutionAnimName)
	{
		// With AnimName "abc", an age whose enum name is Adult and no evolution name, the path is
		// "flash/pets/abc/abc_adult". An evolution name "e" appends "_e".
		return "flash/pets/" + petType.AnimName + "/" +
			petType.AnimName + "_" + ageType.ToString().ToLower() + (!string.IsNullOrEmpty(evolutionAnimName)? "_" + evolutionAnimName : string.Empty);
	}

	private void LoadPet(string key)
	{
		PetAnimations[key] = Resources.Load<GameObject>(key);
		PetAnimations[key].GetComponent<GAFMovieClip>().settings.hasIndividualMaterial = true;
	}

	public GameObject GetEggAnimation(PetType petType)
	{
		string key = "flash/eggs/" + petType.AnimName + "_egg";
		if (!EggAnimations.ContainsKey(key)) LoadEgg(key);
		return EggAnimations[key];
	}

	private void LoadEgg(string key)
	{
		EggAnimations[key] = Resources.Load<GameObject>(key);
		EggAnimations[key].GetComponent<GAFBakedMovieClip>().settings.hasIndividualMaterial = true;
	}

	public GameObject GetSkinAnimation(SkinType skinType, string skinName)
	{
		// The folder is the enum member name, so skin type HEAD with skinName "x" loads
		// "flash/skins/HEAD/x".
		string key = "flash/skins/" + Enum.GetName(typeof(SkinType), skinType) + "/" + skinName;
		if (!SkinAnimations.ContainsKey(key))
		{
			SkinAnimations[key] = Resources.Load<GameObject>(key);
			SkinAnimations[key].GetComponent<GAFBakedMovieClip>().settings.hasIndividualMaterial = true;
		}
		return SkinAnimations[key];
	}

	public GameObject GetPooAnimation(string skinName)
	{
		string key = "flash/poos/" + skinName;
		if (!PooAnimations.ContainsKey(key))
		{
			PooAnimations[key] = Resources.Load<GameObject>(key);
			PooAnimations[key].GetComponent<GAFBakedMovieClip>().settings.hasIndividualMaterial = true;
		}
		return PooAnimations[key];
	}

	/** Return the Flash clip instance name of a skin type. */
	public static string GetClipInstanceNameBySkinType(SkinType skinType)
	{
		// Only HEAD, FACE and ACCESSORY map to a clip name, and any other skin type returns null.
		switch (skinType)
		{
		case SkinType.HEAD:
			return "chapo";
		case SkinType.FACE:
			return "masque";
		case SkinType.ACCESSORY:
			return "objet";
		default:
			return null;
		}
	}
}
