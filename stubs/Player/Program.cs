// Stand-in for the Unity player: opens the first scene, Scenes/Start, and drives its frames at 30 per second until the scene changes or a message box asks something. Not the real engine (see README.md).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
    /// dotnet run --project stubs/Player [-- [--fresh] [--guest] [BUTTON...]]
    /// --fresh empties the device's data (PlayerPrefs and local saves) first. --guest: when the
    /// game goes to the login screen, the player opens it and taps the guest sign-in (accepting the
    /// terms of use). Each BUTTON (a label such as yes, retry or ok, in any case) answers the next message box.
    /// The run ends at a scene change or at a box left unanswered. API_HOST points the game at a
    /// server (stubs/Server).
    /// </summary>
    public static int Main(string[] args)
    {
        var options = new List<string>(args);
        bool fresh = options.Remove("--fresh");
        bool guest = options.Remove("--guest");
        var answers = new Queue<string>(options);
        var answered = new HashSet<UiMessageBoxController>();

        var data = new DirectoryInfo(Application.persistentDataPath);
        if (fresh)
        {
            foreach (var file in data.GetFiles()) file.Delete();
            foreach (var dir in data.GetDirectories()) dir.Delete(true);
        }
        Console.WriteLine("=== Device data: " + data.FullName);

        StartScene.Open();
        string scene = StartScene.Name;
        var clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= MaxSeconds * 30; frame++)
        {
            FrameDriver.Step(FrameTime);

            string active = SceneManager.GetActiveScene().name;
            if (active != scene && active != SceneHandler.Loading)
            {
                Console.WriteLine("=== Scene change to " + active + " (" + Time.time.ToString("0.0") + " s)");
                if (!guest || active != SceneHandler.Login)
                {
                    return 0;
                }
                guest = false;
                scene = active;
                Console.WriteLine("=== Login screen: guest sign-in");
                LoginScene.Open().CreateGuestButton.onClick.Invoke();
                continue;
            }

            var terms = UnityEngine.Object.FindObjectOfType<CGUProvider>();
            if (terms != null)
            {
                Console.WriteLine("=== Accepting the terms of use");
                terms.AcceptButton.onClick.Invoke();
            }

            foreach (var box in UnityEngine.Object.FindObjectsOfType<UiMessageBoxController>().Where(b => !answered.Contains(b)))
            {
                answered.Add(box);
                var buttons = box.ButtonLayout.GetComponentsInChildren<Button>();
                var labels = buttons.Select(b => b.GetComponentInChildren<Text>().text).ToList();
                Console.WriteLine("=== Message box: \"" + box.Message.text + "\" buttons: " + string.Join(", ", labels));
                if (answers.Count == 0)
                {
                    Console.WriteLine("=== Ended on the message box (" + Time.time.ToString("0.0") + " s)");
                    return 0;
                }
                string answer = answers.Dequeue();
                int index = labels.FindIndex(l => string.Equals(l, answer, StringComparison.OrdinalIgnoreCase));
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
        Console.WriteLine("=== Nothing happened in " + MaxSeconds + " s");
        return 1;
    }
}
