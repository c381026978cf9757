using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screenshot button and the forum web view, in the main scene.
/// </summary>
public class ScreenshotAndWebViewTests : MiscScene, System.IDisposable
{
    private readonly List<string> _logs = new List<string>();

    public ScreenshotAndWebViewTests()
    {
        Application.logMessageReceived += Log;
    }

    private void Log(string condition, string stackTrace, LogType type)
    {
        _logs.Add(condition);
    }

    public new void Dispose()
    {
        Application.logMessageReceived -= Log;
        I18n.CustomLanguage = SystemLanguage.Unknown;
        base.Dispose();
    }

    [Fact]
    public void ScreenshotHidesTheOverlayThenCapturesSharesAndShowsIt()
    {
        var overlay = Pet.Instance.InGameUiController.GetComponent<CanvasGroup>();
        Make<ScreenshotMenuController>().TakeScreenShot();
        FrameDriver.Run(9);
        Assert.False(overlay.interactable);
        Assert.Equal(0f, overlay.alpha);
        Assert.DoesNotContain(_logs, l => l.Contains("CaptureScreenshot"));

        Assert.True(FrameDriver.RunUntil(() => _logs.Any(l => l.Contains("ShareManager.shareTextImageChooser")), 30));
        Assert.Contains(_logs, l => l.Contains("CaptureScreenshot screenshot.png"));
        Assert.True(overlay.interactable);
        FrameDriver.Run(9);
        Assert.Equal(1f, overlay.alpha);
    }

    [Fact]
    public void ForumOpensInTheLanguagesWebViewWhichClosesWithItsButton()
    {
        var prefab = Prefab("WebView");
        var view = prefab.AddComponent<SampleWebView>();
        view.CloseButton = Child(prefab, "Close", typeof(Button)).GetComponent<Button>();
        view.BackButton = Child(prefab, "Back", typeof(Button)).GetComponent<Button>();
        view.ForwardButton = Child(prefab, "Forward", typeof(Button)).GetComponent<Button>();
        GameHandler.Instance.WebViewPrefab = prefab;
        var settings = Inactive("Settings").AddComponent<UiSettingsHandler>();

        I18n.CustomLanguage = SystemLanguage.Italian;
        settings.GoForum();
        var page = Assert.Single(Object.FindObjectsOfType<SampleWebView>());
        Assert.Equal("http://www.community-board.example/en/forum", page.Url);
        // No web view here: the page reports its load error through the callback the code logs.
        Assert.Contains(_logs, l => l.StartsWith("CallOnError[") && l.Contains("/en/forum"));
        var web = Assert.Single(Object.FindObjectsOfType<WebViewObject>());
        FrameDriver.Step();
        Assert.False(page.BackButton.interactable);
        Assert.False(page.ForwardButton.interactable);

        bool closed = false;
        page.OnClose = () => closed = true;
        page.CloseButton.onClick.Invoke();
        FrameDriver.Step();
        Assert.True(closed);
        Assert.False(page);
        Assert.False(web);

        I18n.CustomLanguage = SystemLanguage.French;
        settings.GoForum();
        Assert.Equal("http://www.community-board.example/fr/forum", Object.FindObjectOfType<SampleWebView>().Url);
    }
}

/// <summary>
/// The Elo and GAF test scenes: EloTest with its progress slider and text, the result list and
/// the line prefab; GafTester.
/// </summary>
public class EloAndGafTesterTests : EngineTest
{
    [Fact]
    public void EloTestPlaysEveryVoteThenListsThePlayersByRating()
    {
        var elo = Make<EloTest>();
        elo.progress = Make<Slider>("Progress");
        elo.progressText = new GameObject("ProgressText", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        elo.ResultText = new GameObject("Results");
        elo.EloTextPrefab = new GameObject("EloText", typeof(RectTransform), typeof(Text));
        Resources.Register("MiscTests/EloText", elo.EloTextPrefab);
        FrameDriver.Step();
        elo.LaunchTest();

        FrameDriver.Run(100000);
        Assert.Empty(elo.ResultText.GetComponentsInChildren<Text>());
        FrameDriver.Step();
        // The loop runs while the count is at most the total: one vote more than announced.
        Assert.Equal("100001 / 100000", elo.progressText.text);

        var lines = elo.ResultText.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        Assert.Equal(50, lines.Length);
        var rows = lines.Select(l => l.Split(new[] { " : ", " count = " }, System.StringSplitOptions.None)).ToArray();
        Assert.Equal(Enumerable.Range(1, 50).Select(i => "#" + i), rows.Select(r => r[0].Split(' ')[0]));
        var ratings = rows.Select(r => int.Parse(r[1])).ToArray();
        Assert.Equal(ratings.OrderByDescending(r => r), ratings);
        // Gains and losses of a vote are equal and opposite (truncation toward zero on both
        // sides), so the ratings still add up to 50 x 1500; every vote counts for two players.
        Assert.Equal(50 * 1500, ratings.Sum());
        Assert.Equal(2 * 100001, rows.Sum(r => int.Parse(r[2].Trim())));

        // The GAF tester's launch does nothing.
        int objects = Object.FindObjectsOfType<GameObject>().Length;
        Make<GafTester>().LaunchTest();
        FrameDriver.Step();
        Assert.Equal(objects + 1, Object.FindObjectsOfType<GameObject>().Length);
    }
}
