/*
 * Shows a randomly chosen pet sprite when the loading screen starts. Pets must be non-empty, since
 * Random.Range with ints excludes the upper bound and picks an index from 0 to Count-1.
 */
using System.Collections.Generic;
using Facebook.Unity;
using GAF.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class LoadingHandler : MonoBehaviour
{
    public GAFBakedMovieClip EggProgress;
    public Text TextProgress;
    public Image PetsImage;
    public List<Sprite> Pets = new List<Sprite>();

    private void Start()
    {
        PetsImage.sprite = Pets[Random.Range(0, Pets.Count)];
    }
}
