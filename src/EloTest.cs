/*
 * Simulates Elo ratings to check how they spread. Start fills the list with 50 randomly named
 * players, so LaunchTest must come after it. The coroutine plays about 100000 matches with
 * coin-flip results, updates both ratings with K = 32 and advances the progress bar after each
 * one. It then lists every player, sorted by rating, under ResultText.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EloTest : MonoBehaviour
{
    List<EloPlayerTest> EloPlayerTests = new List<EloPlayerTest>();
    public Slider progress;
    public Text progressText;
    public GameObject ResultText;
    public GameObject EloTextPrefab;

    // Use this for initialization
    void Start()
    {
        // Keeps the one-match-per-frame coroutine running when the window loses focus.
        Application.runInBackground = true;


        for (int i = 0; i < 50; i++)
        {
            EloPlayerTests.Add(new EloPlayerTest()
            {
                Name = NameGenerator.GenPetName()
            });

        }
    }

 
    public void LaunchTest()
    {
        StartCoroutine(Test());

    }

    IEnumerator Test()
    {
        int votesTotal = 100000;
        int votesCount = 0;
        int K = 32;
        while (votesCount <= votesTotal)
        {
            // The integer overload of Random.Range excludes its maximum, so the index is always
            // valid.
            EloPlayerTest player1 = EloPlayerTests[Random.Range(0, EloPlayerTests.Count)];
            EloPlayerTest player2 = null;
            // prevent player 2 to be the same as player 1
            while (player2 == null || player2 == player1)
            {
                // Redraws until the two players differ, so the list needs at least two players or
                // this never ends.
                player2 = EloPlayerTests[Random.Range(0, EloPlayerTests.Count)];
            }

            float r1 = Mathf.Pow(10, player1.Elo / 400f);
			float r2 = Mathf.Pow(10, player2.Elo / 400f);

            // Expected score. For example, 1500 against 1500 gives e1 = 0.5, so a win adds 16 and
            // a loss takes 16.
            float e1 = r1 / (r1 + r2);

            float e2 = r2 / (r1 + r2);
            // The result ignores ratings, so every match is a fair coin flip.
            bool p1Win = Random.Range(0, 1f) < 0.5f;
            int S1 = p1Win ? 1 : 0;
            int S2 = p1Win ? 0 : 1;

            // The cast truncates toward zero. With e1 = 0.64, a win adds 11 (11.52) but a loss
            // takes 20 (-20.48), so the rating total can drift.
            player1.Elo += (int)(K * (S1 - e1));
            player2.Elo += (int)(K * (S2 - e2));
            player1.Count++;
            player2.Count++;
            votesCount++;
            progress.value = (float)votesCount / (float)votesTotal;
            progressText.text = votesCount + " / " + votesTotal;

            // Plays one match per frame, so the UI stays responsive and the progress bar can
            // redraw.
            yield return null;
        }
        DisplayResults();
    }

    void DisplayResults()
    {
        int i = 1;
        foreach (EloPlayerTest player in EloPlayerTests.OrderByDescending(o => o.Elo))
        {
            var go = Instantiate(EloTextPrefab);

            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            go.name = player.Name;
            var text = go.GetComponent<Text>();

            text.text = "#" + i + " " + player.Name + " : " + player.Elo + " count = " + player.Count + "\n";
            text.resizeTextForBestFit = true;
            // Passing false keeps the local scale and position set above, relative to the new
            // parent.
            go.transform.SetParent(ResultText.transform, false);
            i++;
        }

    }

    public class EloPlayerTest
    {
        public string Name;
        public int Elo = 1500;
        public int Count;
    }
}
