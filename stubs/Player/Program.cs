// Stand-in for the Unity player: opens the first scene, Scenes/Start, and drives its frames at 30 per second until the scene changes or a message box asks something. Not the real engine (see README.md).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const float FrameTime = 1f / 30f;

    private const int MaxSeconds = 120;

    /// <summary>
    /// dotnet run --project stubs/Player [-- BUTTON...]: each BUTTON (a label such as YES or OK)
    /// answers the next message box; the run ends at the first box left unanswered or at a scene
    /// change. API_HOST points the game at a server (stubs/Server).
    /// </summary>
    public static int Main(string[] args)
    {
        var answers = new Queue<string>(args);
        var answered = new HashSet<UiMessageBoxController>();
        StartScene.Open();
        var clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= MaxSeconds * 30; frame++)
        {
            FrameDriver.Step(FrameTime);

            string scene = SceneManager.GetActiveScene().name;
            if (scene != StartScene.Name)
            {
                Console.WriteLine("=== Ended: scene change to " + scene + " (" + Time.time.ToString("0.0") + " s)");
                return 0;
            }

            foreach (var box in UnityEngine.Object.FindObjectsOfType<UiMessageBoxController>().Where(b => !answered.Contains(b)))
            {
                answered.Add(box);
                var buttons = box.ButtonLayout.GetComponentsInChildren<Button>();
                var labels = buttons.Select(b => b.GetComponentInChildren<Text>().text).ToList();
                Console.WriteLine("=== Message box: \"" + box.Message.text + "\" buttons: " + string.Join(", ", labels));
                if (answers.Count == 0)
                {
                    Console.WriteLine("=== Ended: message box (" + Time.time.ToString("0.0") + " s)");
                    return 0;
                }
                string answer = answers.Dequeue();
                int index = labels.IndexOf(answer);
                if (index < 0)
                {
                    Console.WriteLine("=== No button " + answer + " on the box");
                    return 1;
                }
                Console.WriteLine("=== Pressing " + answer);
                buttons[index].onClick.Invoke();
            }

            // Keeps the frames at real time, so that answers from the network come in between them.
            int ahead = (int) (frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        Console.WriteLine("=== Ended: nothing happened in " + MaxSeconds + " s");
        return 1;
    }
}
