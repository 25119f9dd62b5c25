/*
 * xUnit tests drive Game the way the engine would. They check the camera viewport, the window size
 * and orientation, and which tab panel is shown. Screen, the scene list and autorotation are
 * static, so they are shared between tests. Each test therefore goes through Start, which tears
 * down the previous game and sets the screen before building a new Game. xUnit calls Dispose after
 * each test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : IDisposable
{
    private Game game;

    private Game Start(int width, int height, bool fullscreen, params string[] args)
    {
        // Destroys the previous game's bootstrap object, which survives scene loads. The new
        // Game's LoadScene then clears everything else. On the first call game is null, and
        // Destroy does nothing.
        Dispose();
        Screen.SetResolution(width, height, fullscreen);
        return game = new Game(args);
    }

    public void Dispose() => UnityEngine.Object.Destroy(game?.portrait.gameObject);

    /// <summary>
    /// Names of the active panels and marks, in tab order and joined by commas. The result is ""
    /// when nothing is shown.
    /// </summary>
    private string Shown() => string.Join(",", game.tabs.tabs.SelectMany(tab => new[] { tab.panel, tab.markGO }).Where(go => go.activeSelf).Select(go => go.name));

    private static void AssertRect(Rect rect, float x, float y, float width, float height)
    {
        // Compares within 0.001, then requires the static SafeRect01 to equal the camera rect
        // exactly.
        Assert.Equal(new[] { x, y, width, height }, new[] { rect.x, rect.y, rect.width, rect.height }, (a, b) => Math.Abs(a - b) < 0.001f);
        Assert.Equal(rect, ForcePortraitAspect.SafeRect01);
    }

    [Fact]
    public void FitsTheCameraAndFollowsResizes()
    {
        // The portrait screen is kept as is, and the viewport is letterboxed: full width, 0.8 of
        // the height, with 0.1 above and below.
        Start(1080, 2400, false, "forceWindowedOnPC=false");
        AssertRect(Camera.main.rect, 0, 0.1f, 1, 0.8f);
        game.Do("screen 1920 1080");
        // On a landscape screen the viewport is pillarboxed instead: width 0.316, centred at x =
        // (1 - 0.316) / 2 = 0.342.
        AssertRect(Camera.main.rect, 0.342f, 0, 0.316f, 1);
    }

    [Fact]
    public void WithoutApplyEveryFrameAResizeIsNotFollowed()
    {
        Start(1080, 2400, false, "forceWindowedOnPC=false", "applyEveryFrame=false");
        // With per-frame application off, the rect fitted at start stays after the resize.
        game.Do("screen 1920 1080");
        AssertRect(Camera.main.rect, 0, 0.1f, 1, 0.8f);
    }

    [Fact]
    public void StartLeavesAPortraitWindowAndLocksPortrait()
    {
        // Re-enables landscape autorotation, since an earlier test may have cleared these static
        // flags.
        Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = true;
        Start(1920, 1080, true);
        Assert.Equal((506, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.False(Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight);
    }

    [Fact]
    public void SceneLoadKeepsTheObjectAndFitsTheNewCamera()
    {
        Start(1080, 2400, false, "forceWindowedOnPC=false", "applyEveryFrame=false");
        var first = Camera.main;
        // Loading a scene destroys the first camera and adds a new one. With
        // applyEveryFrame=false, the new camera is expected to be fitted by the load itself.
        game.Do("scene Shop");
        Assert.True(game.portrait.gameObject.activeInHierarchy);
        Assert.NotSame(first, Camera.main);
        AssertRect(Camera.main.rect, 0, 0.1f, 1, 0.8f);
    }

    [Fact]
    public void TabStartOpensTheDefaultOrNone()
    {
        Start(506, 900, false, "defaultIndex=1");
        Assert.Equal("Shop,ShopMark", Shown());
        // An index of -1 opens no panel, and next then opens the first tab.
        Start(506, 900, false, "defaultIndex=-1");
        Assert.Equal("", Shown());
        game.Do("next");
        Assert.Equal("Home,HomeMark", Shown());
    }

    [Fact]
    public void ArrowsStepAndWrapOrStopAtTheEnds()
    {
        Start(506, 900, false);
        // With looping on by default, prev from Home wraps to Settings and next wraps back to
        // Home.
        game.Do("prev");
        Assert.Equal("Settings,SettingsMark", Shown());
        game.Do("next");
        Assert.Equal("Home,HomeMark", Shown());

        Start(506, 900, false, "loop=false");
        Assert.False(game.tabs.buttonPrev.interactable);
        // Without looping, prev at the first tab is not interactable, so Click does nothing. The
        // third next at Settings is ignored the same way.
        game.Do("prev");
        game.Do("next");
        game.Do("next");
        game.Do("next");
        Assert.Equal("Settings,SettingsMark", Shown());
        Assert.Equal((true, false), (game.tabs.buttonPrev.interactable, game.tabs.buttonNext.interactable));
    }

    [Fact]
    public void SelectTabOpensAnIndexInRange()
    {
        Start(506, 900, false);
        game.Do("tab 2");
        // Three tabs make 3 out of range, so Settings stays shown.
        game.Do("tab 3");
        Assert.Equal("Settings,SettingsMark", Shown());
    }

    [Fact]
    public void SelectByPanelNameOpensTheNamedPanelOrWarns()
    {
        Start(506, 900, false);
        var output = new StringWriter();
        // Captures the console, where the stub's Debug.LogWarning writes. A known name and an
        // empty name must print nothing, while an unknown one warns and leaves Shop shown.
        Console.SetOut(output);
        game.Do("open Shop");
        game.Do("open");
        Assert.Equal("", output.ToString());
        game.Do("open Nope");
        Assert.Contains("Nope", output.ToString());
        Assert.Equal("Shop,ShopMark", Shown());
    }
}
