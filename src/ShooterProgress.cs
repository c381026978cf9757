/*
 * Shows wave progress. The fill tweens to id / 5 over 2 seconds, so id 2 gives 0.4, and the pet
 * marker slides to that checkpoint's x over 1.5 seconds. Ids past the checkpoint list are ignored.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShooterProgress : MonoBehaviour {
    public List<GameObject> CheckPoints;
    public GameObject Pet;
    public GameObject BossRoot;
    public Image FillImage;

    public void AdvanceToWave(int id)
    {
        if (id >= CheckPoints.Count)
        {
            return;
        }

        this.gameObject.SetActive(true);


        DOTween.Sequence().Append(FillImage.DOFillAmount((id) / 5.0f, 2.0f)).Play();
        DOTween.Sequence().Append(Pet.transform.DOLocalMoveX(CheckPoints[id].transform.localPosition.x, 1.5f)).Play();
    }
}
