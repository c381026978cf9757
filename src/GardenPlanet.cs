/*
 * Keeps the two cloud images spinning forever from Awake, and turns the planet image one fixed
 * step on each Rotate call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GardenPlanet : MonoBehaviour{
    public Image Planet;
    public Image CloudBig;
    public Image CloudSmall;

    void Awake (){
        // One full clockwise turn every 240 seconds at constant speed, looped forever; the small
        // cloud takes 960 seconds per turn.
        CloudBig.rectTransform.DORotate (Vector3.back * 360 , 240 , RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1);
        CloudSmall.rectTransform.DORotate (Vector3.back * 360 , 960 , RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1);
    }

    public void Rotate (){
        // LocalAxisAdd adds 72 degrees to the current angle, so five calls make a full turn.
        Planet.rectTransform.DORotate (Vector3.forward * (360f / 5), 1f , RotateMode.LocalAxisAdd).SetEase(Ease.InOutBack);
    }
}
