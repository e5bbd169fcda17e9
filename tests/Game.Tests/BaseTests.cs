/*
 * Each test resets the engine, sets up one helper, advances frames or time, and checks what it
 * drew or reported. Checks on scaling use 1708x960, which is twice the 854x480 standard.
 */
using System.Collections.Generic;
using Lantevan.BannerAd;
using Lantevan.Base;
using UnityEngine;
using Xunit;

// The frame counter, the mesh rotater, CustomGUITexture and the Lantevan.Base helpers.
public class BaseTests
{
    public BaseTests() { Engine.Reset(); }

    /// <summary>
    /// Returns the first draw call of that kind, or null if there is none.
    /// </summary>
    static DrawCall Drawn(string kind) { return Engine.Drawn.Find(d => d.kind == kind); }

    [Fact]
    public void FrameCounterShowsTheAverageRateColouredByBand()
    {
        new GameObject("fps").AddComponent<FrameCounter>();
        // With 0.02 s frames: 20 ms per frame and 1 / 0.02 = 50 FPS, shown green; 0.05 s frames
        // give 20 FPS, yellow; 0.2 s frames give 5 FPS, red.
        Engine.Run(0.5f, 0.02f);
        Assert.Equal("TPF: 20.00ms\nFPS: 50.00", Drawn("Label").text);
        Assert.Equal(Color.green, Drawn("Label").style.normal.textColor);
        Engine.Run(0.5f, 0.05f);
        Assert.Equal("TPF: 50.00ms\nFPS: 20.00", Drawn("Label").text);
        Assert.Equal(Color.yellow, Drawn("Label").style.normal.textColor);
        Engine.Run(0.6f, 0.2f);
        Assert.Equal(Color.red, Drawn("Label").style.normal.textColor);
    }

    [Fact]
    public void MeshRotaterTurnsOncePerSecondAboutZ()
    {
        Transform t = new GameObject("mesh").AddComponent<MeshRotater>().transform;
        Engine.Run(0.25f, 0.05f);
        // A quarter second gives a quarter turn; one more full second ends at 450 degrees, which
        // reads back as 90.
        Assert.Equal(90f, t.eulerAngles.z, 3);
        Engine.Run(1f, 0.05f);
        Assert.Equal(90f, t.eulerAngles.z, 3);
    }

    [Fact]
    public void CustomGUITextureDrawsAtItsPositionScaledToTheScreen()
    {
        Screen.SetResolution(1708, 960, true);
        GameObject go = new GameObject("logo");
        go.transform.position = new Vector3(10, 20, 3);
        go.AddComponent<CustomGUITexture>().texture = new Texture2D(100, 50);
        Engine.Step();
        // At twice the standard size, position (10, 20) becomes (20, 40) and 100x50 becomes
        // 200x100, while the z of 3 is asserted as the GUI depth.
        Assert.Equal(new Rect(20, 40, 200, 100), Drawn("Texture").screen);
        Assert.Equal(3, GUI.depth);
    }

    [Fact]
    public void PoolReusesFreedElementsAndMakesNewOnesWhenEmpty()
    {
        int made = 0;
        List<string> freed = new List<string>(), busy = new List<string>();
        Pool<string> pool = new Pool<string>(() => "e" + made++);
        pool.WhenFree = e => freed.Add(e);
        pool.WhenBusy = e => busy.Add(e);
        // IncreaseFreeElement makes e0 and e1 free. With only e1 left free, the random pick must
        // be e1, and once the free list is empty the factory makes e2.
        pool.IncreaseFreeElement(2);
        Assert.Equal("e0", pool.GetFreeElement());
        Assert.Equal("e1", pool.GetFreeElementRandom());
        Assert.Equal("e2", pool.GetFreeElement());
        pool.FreeElement("e1");
        Assert.Equal(new[] { "e0", "e2" }, pool.BusyList);
        pool.FreeAll();
        Assert.Empty(pool.BusyList);
        Assert.Equal(new[] { "e1", "e0", "e2" }, pool.FreeList);
        // WhenFree fires for the two elements IncreaseFreeElement made, for the freed e1, and for
        // each element FreeAll returns.
        Assert.Equal(new[] { "e0", "e1", "e1", "e0", "e2" }, freed);
        Assert.Equal(new[] { "e0", "e1", "e2" }, busy);
    }

    [Fact]
    public void PreferenceBooleansReadTrueOnlyForAStoredOne()
    {
        Assert.True(DefaultPreferenceUtil.GetBoolean("sound", true));
        DefaultPreferenceUtil.SetBoolean("sound", false);
        Assert.False(DefaultPreferenceUtil.GetBoolean("sound", true));
        DefaultPreferenceUtil.SetBoolean("sound", true);
        Assert.True(DefaultPreferenceUtil.GetBoolean("sound", false));
        // A stored 2 reads as false even with a true default.
        DefaultPreferenceUtil.SetInt("sound", 2);
        Assert.False(DefaultPreferenceUtil.GetBoolean("sound", true));
    }

    [Fact]
    public void ScreenRatesFollowTheOrientation()
    {
        Screen.SetResolution(1080, 1920, true);
        // Portrait: 1080 / 480 = 2.25 across and 1920 / 854 down.
        Assert.Equal(2.25f, ScreenUtil.rateX);
        Assert.True(ScreenUtil.isPortrait);
        Assert.Equal(1920f / 854, ScreenUtil.rateY);
        Screen.SetResolution(1708, 960, true);
        Assert.Equal(new Vector2(2, 2), ScreenUtil.rate);
        Assert.False(ScreenUtil.isPortrait);
        Assert.Equal(854, ScreenUtil.STANDARD_WIDTH);
    }

    [Fact]
    public void SingletonFindsTheSceneInstanceAndForgetsItWhenDestroyed()
    {
        Assert.Null(FTGameAdLoader.instance);
        GameObject first = new GameObject("loader", typeof(FTGameAdLoader));
        Assert.Same(first.GetComponent<FTGameAdLoader>(), FTGameAdLoader.instance);
        // After Destroy and one frame, the singleton finds the second instance instead of the
        // destroyed one.
        Object.Destroy(first);
        GameObject second = new GameObject("loader", typeof(FTGameAdLoader));
        Engine.Step();
        Assert.Same(second.GetComponent<FTGameAdLoader>(), FTGameAdLoader.instance);
    }

    [Fact]
    public void FadeWaitsForTimeAndConditionThenLowersAlphaToZero()
    {
        bool ready = false;
        // MeshRotater only hosts the coroutine here.
        MonoBehaviour host = new GameObject("host").AddComponent<MeshRotater>();
        host.StartCoroutine(GUISupport.FadeInAndOut(0.5f, () => ready));
        // The 0.5 s has passed, but the condition is still false, so alpha stays at 1.
        Engine.Run(1f);
        Assert.Equal(1f, GUI.color.a);
        ready = true;
        Engine.Run(0.06f);
        Assert.True(GUI.color.a < 1f && GUI.color.a > 0.5f);
        Engine.Run(0.3f);
        Assert.Equal(0f, GUI.color.a);
    }

    static bool Frame(GUIButton button, float x, float y, bool pressed)
    {
        // Frame takes GUI coordinates, counted from the top; the mouse is set counted from the
        // bottom. With the 2x GUI matrix, the 40x20 button at (100, 100) covers 200-280 by
        // 200-240, so (220, 220) is inside and (150, 150) and (400, 220) are not.
        Engine.SetMouse(x, Screen.height - y, pressed);
        Engine.Step();
        GUI.matrix = Matrix4x4.Scale(new Vector3(2, 2, 1));
        return button.OnGUI(new Texture2D(40, 20), new Texture2D(40, 20), 100, 100);
    }

    [Fact]
    public void GUIButtonClicksOnReleaseInsideAndCancelsWhenDraggedOff()
    {
        GUIButton button = new GUIButton();
        Assert.False(Frame(button, 220, 220, true));
        Assert.True(Frame(button, 220, 220, false));
        Assert.False(Frame(button, 150, 150, true));
        Assert.False(Frame(button, 150, 150, false));
        // Pressed inside, dragged off while held, then released inside: this gives no click.
        Assert.False(Frame(button, 220, 220, true));
        Assert.False(Frame(button, 400, 220, true));
        Assert.False(Frame(button, 220, 220, false));
    }
}
