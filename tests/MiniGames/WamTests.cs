using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.game.miniGames.WhacAMole;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WamTests : ArcadeScene
{
    private readonly List<Mole> _spawned = new List<Mole>();
    private readonly List<MoleType> _types = new List<MoleType>();
    private readonly List<float> _times = new List<float>();
    private readonly Dictionary<Mole, MoleState> _states = new Dictionary<Mole, MoleState>();

    /// <summary>
    /// One frame; notes each mole that started to come up, its type and when.
    /// </summary>
    private void Frame()
    {
        FrameDriver.Step();
        foreach (var mole in Object.FindObjectsOfType<Mole>())
        {
            MoleState before;
            _states.TryGetValue(mole, out before);
            if (mole.State == MoleState.Spawning && before != MoleState.Spawning)
            {
                _spawned.Add(mole);
                _types.Add(mole.Type);
                _times.Add(Time.time);
            }
            _states[mole] = mole.State;
        }
    }

    /// <summary>
    /// A tap with the mouse on the mole's hole.
    /// </summary>
    private void Tap(Mole mole)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(mole.transform.parent.position);
        Input.SetMouseButton(0, true);
        Frame();
        Input.SetMouseButton(0, false);
    }

    /// <summary>
    /// The player: taps each mole that can be hit and that whack says to, once (a shield twice),
    /// until done holds.
    /// </summary>
    private bool Play(System.Func<bool> done, int maxFrames, System.Func<int, bool> whack)
    {
        var taps = new Dictionary<int, int>();
        for (int frame = 0; frame < maxFrames; frame++)
        {
            if (done())
                return true;
            int index = Enumerable.Range(0, _spawned.Count).FirstOrDefault(i => _spawned[i].Hittalbe() && _spawned.LastIndexOf(_spawned[i]) == i
                && whack(i) && taps.GetValueOrDefault(i) < (_types[i] == MoleType.Shield ? 2 : 1), -1);
            if (index >= 0)
            {
                taps[index] = taps.GetValueOrDefault(index) + 1;
                Tap(_spawned[index]);
                // The second tap on a shield waits for the first to have dented it.
                for (int i = 0; i < 5; i++)
                    Frame();
            }
            else
            {
                Frame();
            }
        }
        return done();
    }

    [Fact]
    public void MolesComeAsTheLevelSaysTapsScoreMissesCostLivesUntilTheTimerEnds()
    {
        var handler = WamScene(4);
        TapToStart();
        var common = CommonMiniGameHandler.Instance;
        float start = Time.time;
        Assert.Equal(3, handler.Life);

        // Level 4: a bomb every 7 moles, a shield every 8, a fast one every 10, first one each,
        // the first 3 s after the start, then 0.2 s apart and 1.2 s after each third. The player
        // leaves the first bomb and the fifth mole alone.
        Assert.True(Play(() => _spawned.Count >= 10 && _spawned[9].State == MoleState.Hidden, 600, i => i < 10 && i != 0 && i != 4));
        Assert.Equal(new[] { MoleType.Bomb, MoleType.Shield, MoleType.Speed, MoleType.Normal, MoleType.Normal, MoleType.Normal, MoleType.Normal,
            MoleType.Bomb, MoleType.Normal, MoleType.Shield }, _types.Take(10));
        Assert.Equal(3f, _times[0] - start, 1);
        var gaps = Enumerable.Range(1, 9).Select(i => _times[i] - _times[i - 1]).ToList();
        Assert.All(gaps, g => Assert.InRange(g, 0.1f, 1.3f));
        Assert.Equal(new[] { 0.2f, 0.2f, 1.2f, 0.2f, 0.2f, 1.2f, 0.2f, 0.2f, 1.2f }, gaps.Select(g => g < 0.5f ? 0.2f : 1.2f));

        // Normal 10, shield 50 (two taps), fast 100; the bomb tapped and the mole missed cost a
        // life and 10 points each, the bomb left alone nothing. Every third kill drops a coin.
        Assert.Equal(4 * 10 + 2 * 50 + 100 - 10 - 10, common.Score);
        Assert.Equal(1, handler.Life);
        Assert.Equal(2, common.Coins);

        // The next mole missed takes the last life: a loss, with the retry offered.
        Assert.True(Play(() => Object.FindObjectOfType<RelaunchHandler>() != null, 300, i => false));
        Assert.True(handler.IsGameOver());
        Assert.Equal(0, handler.Life);
        Assert.Equal(210f, common.Score);
        Assert.Equal("210", WamUiController.Instance.LblScore.text);
        float timer = handler.Timer;
        Assert.Equal(1f - timer / 60f, common.LevelCompletion, 3);

        // Paid with gems, the game goes on at the tap with one life; every mole but the bombs is
        // tapped until the time is up: a win.
        User.Instance.Gems = PetSettingsHandler.Instance.PetSettings.MiniGameContinueGemCost;
        Object.FindObjectOfType<RelaunchHandler>().PayGems();
        TapToStart();
        Assert.Equal(1, handler.Life);
        int resumed = _spawned.Count;
        Assert.True(Play(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 2000, i => i >= resumed && _types[i] != MoleType.Bomb));
        var dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        Assert.True(dialog.Win);
        Assert.Equal(1, handler.Life);
        Assert.True(common.Score > 210f);
        Assert.Equal((long)common.Score, dialog.Score);
        Assert.Equal(1f, dialog.LevelCompletion);
    }

    [Fact]
    public void OneFingerTapOnAShieldMoleOnlyDentsIt()
    {
        var handler = WamScene(4);
        // The holes on the layer the touch path looks at.
        foreach (var hole in handler.Board.Holes)
            hole.gameObject.layer = 10;
        TapToStart();
        Mole shield = null;
        Assert.True(FrameDriver.RunUntil(() => (shield = Object.FindObjectsOfType<Mole>().FirstOrDefault(m => m.Type == MoleType.Shield && m.Hittalbe())) != null, 300));

        // The phone reports the finger as a touch and as the mouse: one tap, so a dent and no kill.
        Vector3 screen = Camera.main.WorldToScreenPoint(shield.transform.parent.position);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = screen });
        Input.mousePosition = screen;
        Input.SetMouseButton(0, true);
        FrameDriver.Step();
        Input.SetTouches();
        Input.SetMouseButton(0, false);
        FrameDriver.Run(10);
        Assert.Equal(0f, CommonMiniGameHandler.Instance.Score);
        Assert.True(shield.Hittalbe());
    }
}
