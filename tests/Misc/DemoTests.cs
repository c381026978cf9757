using System.IO;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The demo build: the demo timer object, the end-of-demo screen (mail input, its validation
/// button, the relaunch button) and the settings panel's send-demo-mails button, in the main scene.
/// </summary>
public class DemoTests : MiscScene
{
    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    private static string[] Boxes()
    {
        return Object.FindObjectsOfType<UiMessageBoxController>().Select(b => b.Message.text).ToArray();
    }

    [Fact]
    public void IdlePlayerIsTakenToTheDemoEndAndRelaunchRestartsTheTimer()
    {
        var demo = Make<DemoHandler>();
        FrameDriver.Step();
        Assert.False(demo.gameObject.activeSelf);

        // Shown by the scene: ten idle minutes end the demo.
        demo.gameObject.SetActive(true);
        FrameDriver.Run(599, 1f);
        Assert.Equal("00 : 01", demo.GetFormatedTime());
        Assert.Equal("", Scene());
        Assert.True(FrameDriver.RunUntil(() => Scene() == "Scenes/Demo" && !SceneHandler.LoadingScene, 300));

        // The end screen's relaunch (after its button's punch) goes back to the start with a new
        // ten minutes; a second tap during the punch does not load twice.
        var end = Make<EndDemoHandler>();
        end.relaunchButton = Make<Button>("Relaunch");
        end.RelaunchGame();
        end.RelaunchGame();
        Assert.True(FrameDriver.RunUntil(() => SceneHandler.LoadingScene, 60));
        Assert.Equal("10 : 00", demo.GetFormatedTime());
        Assert.True(FrameDriver.RunUntil(() => Scene() == "Scenes/Start" && !SceneHandler.LoadingScene, 300));
        Assert.True(demo);
    }

    [Fact]
    public void MailsAreCheckedKeptAndSentByTheSettingsButton()
    {
        var end = Make<EndDemoHandler>();
        end.mailInput = Make<InputField>("Mail");
        end.validMailButton = Make<Button>("Valid");
        end.validMailButton.onClick.AddListener(end.ValidMail);
        FrameDriver.Step();

        foreach (var mail in new[] { "player@example.com", "not a mail", "player@example.com", "x@y..z", "second@example.org" })
        {
            end.mailInput.text = mail;
            end.validMailButton.onClick.Invoke();
        }
        var boxes = Boxes();
        Assert.Equal(2, boxes.Count(b => b.StartsWith("L'email ") && b.EndsWith(" a été correctement enregistré.")));
        Assert.Equal(2, boxes.Count(b => b == "Email invalide : mauvais formatage."));
        Assert.Single(boxes, "Email invalide : cet email est déjà enregistré");
        Assert.Equal("player@example.com;second@example.org;", File.ReadAllText(Path.Combine(Application.persistentDataPath, "demoMails.dat")));

        // The settings panel's button (the panel itself is closed).
        var settings = Inactive("Settings").AddComponent<UiSettingsHandler>();
        var send = Make<Button>("SendDemoMails");
        send.onClick.AddListener(settings.SendDemoMails);
        using (var smtp = SmtpSink.Start(0))
        {
            MonoGmail.SmtpHost = "127.0.0.1";
            MonoGmail.SmtpPort = smtp.Port;
            MonoGmail.EnableSsl = false;
            send.onClick.Invoke();

            var sent = Assert.Single(smtp.Mails);
            Assert.Equal(new[] { MonoGmail.To }, sent.To);
            Assert.Contains("player@example.com;second@example.org;", sent.Data);
        }
    }
}
