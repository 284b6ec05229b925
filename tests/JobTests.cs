using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's scene is shared, so every test lives in this one class and runs alone.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every Fact, so each test starts from a freshly loaded and
    /// rebuilt scene rather than from what an earlier test left behind.
    /// </summary>
    public JobTests()
    {
        SceneManager.LoadScene("Test");
        Program.BuildScene();
    }

    /// <summary>
    /// Passes when the two points are within 0.01 of each other in straight-line distance. Vector2
    /// arguments reach it through an implicit conversion, with z set to 0.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void ParabolaArcsAlongZForVector3AndAlongYForVector2()
    {
        // The expected offsets fit 4·h·t·(1−t). At t=0.25 with h=2 this gives 4·2·0.25·0.75 = 1.5
        // on z, while x moves linearly to 1.
        Near(new Vector3(1, 0, 1.5f), EMath.Parabola(Vector3.zero, new Vector3(4, 0, 0), 2, 0.25f));
        Vector2 point = EMath.Parabola(new Vector2(0, 1), new Vector2(4, 1), 2, 0.5f);
        // At t=0.5 the Vector2 form peaks at start y 1 plus height 2, which is 3. The arc is on y
        // here, not z.
        Near(new Vector3(2, 3, 0), point);
    }

    [Fact]
    public void SetPositionFliesTheArcWithInSineAndGrowsThenShrinks()
    {
        var fly = Program.Add<EffectFly>("Fly");
        fly.isBig = true;
        fly.gameObject.SetActive(true);
        fly.SetPosition(Vector3.zero, new Vector3(200, 0, 0), 50, 1);
        Program.Frames(10);
        // The expectation treats 10 frames as half of the one-second flight. InSine at 0.5 gives
        // 1−cos(π/4) ≈ 0.293 progress along the arc.
        Near(EMath.Parabola(Vector3.zero, new Vector3(200, 0, 0), 50, (float)(1 - Math.Cos(Math.PI / 4))), fly.transform.position);
        // With isBig set, the scale at mid-flight is 1.5.
        Near(new Vector3(1.5f, 1.5f, 1.5f), fly.transform.localScale);
        Assert.InRange(fly.transform.localEulerAngles.y, 180, 270);
        // The frame count reaches 21, which is past the flight's duration, so the object sits on
        // the end point at its final scale of 0.65.
        Program.Frames(11);
        Near(new Vector3(200, 0, 0), fly.transform.position);
        Near(new Vector3(0.65f, 0.65f, 0.65f), fly.transform.localScale);
    }

    [Fact]
    public void SetPosition3DTurnsAZeroYTo90AndEndsWhereCamera3DSeesTheEnd()
    {
        var fly = Program.Add<EffectFly>("Fly");
        fly.gameObject.SetActive(true);
        fly.SetPosition_3D(Vector3.zero, new Vector3(0, 180, 0), 50, 1);
        // A start rotation with y equal to 0 is replaced by 90 as soon as the flight starts.
        Assert.Equal(90, fly.transform.localEulerAngles.y);
        Program.Frames(21);
        // The end point is mapped to the screen by Camera_sweet and back into the world by
        // Camera_3D, and that is where the flight must land.
        var screen = GameObject.Find("Camera_sweet").GetComponent<Camera>().WorldToScreenPoint(new Vector3(0, 180, 0));
        Near(GameObject.Find("Camera_3D").GetComponent<Camera>().ScreenToWorldPoint(screen), fly.transform.position);
    }

    [Fact]
    public void FireMoveSlidesCubeAndMovesToTargetWithAnimatorOff()
    {
        var fire = Program.Add<FireMove>("Fire");
        var animator = fire.gameObject.AddComponent<Animator>();
        fire.target = Program.Make("Target", null, new Vector3(300, 200, 0)).transform;
        fire.cube = Program.Make("Cube", fire.transform);
        fire.BPos = new Vector3(10, 10, 0);
        fire.gameObject.SetActive(true);
        // One frame runs before MoveToTarget is called.
        Program.Frames(1);
        fire.MoveToTarget();
        Assert.False(animator.enabled);
        // Right after the call, the cube has slid to (−120,120) inside its parent and the Animator
        // is switched off.
        Near(new Vector3(-120, 120, 0), fire.cube.transform.localPosition);
        Program.Frames(5);
        Near(new Vector3(300, 200, 0), fire.transform.localPosition);
        Near(Vector3.zero, fire.cube.transform.localPosition);
        // Turning the object off and on re-enables the Animator.
        fire.gameObject.SetActive(false);
        fire.gameObject.SetActive(true);
        Assert.True(animator.enabled);
        // SetInitPos puts the object back at BPos.
        fire.SetInitPos();
        Near(new Vector3(10, 10, 0), fire.transform.localPosition);
    }

    [Fact]
    public void NormalMoveStartsAtOriginFacesTargetAndReachesItIn03Seconds()
    {
        var arrow = Program.Add<NormalMove>("Arrow");
        arrow.transform.localPosition = new Vector3(50, 50, 0);
        arrow.target = Program.Make("Target", null, new Vector3(100, 100, 0)).transform;
        arrow.gameObject.SetActive(true);
        // The arrow was placed at (50,50), but the expected angle faces (100,100) from the origin,
        // which is −45 about z.
        Near(new Vector3(0, 0, -45), arrow.transform.localEulerAngles);
        Program.Frames(5);
        // After 5 frames the arrow has not yet arrived. After 7 frames it has, so the 0.3-second
        // move ends between those two counts.
        Assert.NotEqual(new Vector3(100, 100, 0), arrow.transform.localPosition);
        Program.Frames(2);
        Near(new Vector3(100, 100, 0), arrow.transform.localPosition);
    }

    [Fact]
    public void AngleRulesForATargetToTheRightAndAtTheOrigin()
    {
        var arrow = Program.Add<NormalMove>("Arrow");
        arrow.target = Program.Make("Target", null, new Vector3(100, 0, 0)).transform;
        arrow.gameObject.SetActive(true);
        // A target straight to the right gives 270. A target at the origin itself gives 0.
        Assert.Equal(270, arrow.transform.localEulerAngles.z);
        arrow.gameObject.SetActive(false);
        arrow.target.localPosition = Vector3.zero;
        arrow.gameObject.SetActive(true);
        Assert.Equal(0, arrow.transform.localEulerAngles.z);
    }

    [Fact]
    public void LineToScaleRedrawsOnEnableAndWhenOnlyTargetMoves()
    {
        var line = Program.Add<LineToScale>("Line");
        line.t_pos = Program.Make("End", null, new Vector3(0, 200, 0)).transform;
        line.lineL = 100;
        line.gameObject.SetActive(true);
        // The y scale is distance divided by lineL, so 200/100 = 2. The rotation stays 0 for a
        // target straight above.
        Near(new Vector3(1, 2, 1), line.transform.localScale);
        Assert.Equal(0, line.transform.localEulerAngles.z);
        line.t_pos.localPosition = new Vector3(-300, 0, 0);
        Program.Frames(1);
        // A target 300 to the left gives a scale of 300/100 = 3 and a turn of 90.
        Near(new Vector3(1, 3, 1), line.transform.localScale);
        Assert.Equal(90, line.transform.localEulerAngles.z);
        line.transform.localPosition = new Vector3(0, 300, 0);
        Program.Frames(1);
        // Moving only the line keeps the old scale of 3 instead of redrawing, so only a moved
        // target triggers a redraw.
        Near(new Vector3(1, 3, 1), line.transform.localScale);
    }

    /// <summary>
    /// Builds one triangle whose first vertex is opaque white, runs it through GraphicOutline and
    /// returns the vertex stream that results.
    /// </summary>
    static List<UIVertex> Outline(Vector2 distance)
    {
        var outline = Program.Make("Label").AddComponent<GraphicOutline>();
        outline.effectDistance = distance;
        var verts = new List<UIVertex> { new UIVertex { color = new Color(1, 1, 1, 1) }, new UIVertex { position = new Vector3(10, 0, 0) }, new UIVertex { position = new Vector3(0, 10, 0) } };
        var vh = new VertexHelper();
        vh.AddUIVertexTriangleStream(verts);
        outline.ModifyMesh(vh);
        vh.GetUIVertexStream(verts);
        return verts;
    }

    [Fact]
    public void GraphicOutlineDrawsEightCopiesAroundAndTheOriginalLast()
    {
        var verts = Outline(new Vector2(2, 2));
        // The result holds 9 copies of 3 vertices: 8 outline copies and the original.
        Assert.Equal(27, verts.Count);
        // The copies along the axes are shortened by 0.7071, so (2,0) becomes about (1.414,0),
        // while the diagonal copies keep the full (2,2).
        float side = 2 * 0.7071f;
        var offsets = new[] { new Vector3(2, 2, 0), new Vector3(side, 0, 0), new Vector3(2, -2, 0), new Vector3(0, side, 0), new Vector3(-2, 2, 0), new Vector3(-side, 0, 0), new Vector3(-2, -2, 0), new Vector3(0, -side, 0), Vector3.zero };
        for (int i = 0; i < 9; i++)
        {
            Near(offsets[i], verts[i * 3].position);
            Near(new Vector3(10, 0, 0) + offsets[i], verts[i * 3 + 1].position);
        }
        // The outline copies are drawn at alpha 0.5. The original, at index 24, keeps alpha 1.
        Assert.Equal(0.5f, verts[0].color.a);
        Assert.Equal(1, verts[24].color.a);
    }

    [Fact]
    public void GraphicOutlineWithZeroDistanceLeavesTheMesh()
    {
        var verts = Outline(Vector2.zero);
        // With a zero distance no copies are added, so the mesh keeps its 3 vertices.
        Assert.Equal(3, verts.Count);
        Near(new Vector3(10, 0, 0), verts[1].position);
    }

    [Fact]
    public void LuaMacroReadsTheSettingsFile()
    {
        Assert.True(LuaMacro.IsShowLogin);
        Assert.False(LuaMacro.AdDisable);
        Assert.Equal("http://localhost:8080/server", LuaMacro.ServerURL);
        Assert.Equal("http://localhost:8080/res", LuaMacro.ResUpdateURL);
        Assert.Equal("", LuaMacro.ServerSuffix);
    }

    [Fact]
    public void LuaMacroPicksTestServerThenIosCheck()
    {
        // Reaches the private settings dictionary and the cached static channel field. Both are
        // restored in finally, so later tests read the values from the file again.
        var values = (Dictionary<string, string>)typeof(ClientSetting).GetField("values", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ClientSetting.Instance);
        var channel = typeof(LuaMacro).GetField("_channel", BindingFlags.Static | BindingFlags.NonPublic);
        var saved = new[] { values["IsIosCheck"], values["Channel"] };
        try
        {
            // Turning on the iOS check switches the server to port 8081 and sets the suffix.
            values["IsIosCheck"] = "true";
            Assert.Equal("http://localhost:8081/server", LuaMacro.ServerURL);
            Assert.Equal("_ioscheck", LuaMacro.ServerSuffix);
            values["Channel"] = "0";
            // Resetting the channel cache to −1 after Channel changes lets the new value take
            // effect, as the 8082 expectations show. The test server wins over the iOS check.
            channel.SetValue(null, -1);
            Assert.Equal("http://localhost:8082/server", LuaMacro.ServerURL);
            Assert.Equal("http://localhost:8082/res", LuaMacro.ResUpdateURL);
        }
        finally
        {
            values["IsIosCheck"] = saved[0];
            values["Channel"] = saved[1];
            channel.SetValue(null, -1);
        }
    }

    [Fact]
    public void MainBackgroundShowsHidesAndOutlivesASceneLoad()
    {
        Program.Add<MainBackground>("MainBackground").gameObject.SetActive(true);
        // One frame runs so that MainBackground.Instance is set.
        Program.Frames(1);
        var background = MainBackground.Instance;
        background.OnHide();
        Assert.False(background.gameObject.activeSelf);
        background.OnShow();
        Assert.True(background.gameObject.activeSelf);
        SceneManager.LoadScene("Next");
        // Checked through the engine's object truth test, the background still exists after the
        // "Next" scene loads and is still the same instance.
        Assert.True(background);
        Assert.Same(background, MainBackground.Instance);
    }

    /// <summary>
    /// Presses at each x in turn, then releases once.
    /// </summary>
    static void Drag(params float[] xs)
    {
        foreach (var x in xs)
        {
            Program.Press(x);
        }
        Program.Release();
    }

    /// <summary>
    /// Builds the pager and jumps it to page 3 with offset 0. The jump finishes within 7 frames, so
    /// every drag starts with the content at x 0.
    /// </summary>
    MainScrollMove Pager(out RectTransform[] tabs)
    {
        Transform indicator;
        var pager = Program.BuildPager(out tabs, out indicator);
        Program.Frames(1);
        pager.DOLocalMoveX(3, 0, tabs[2], null);
        Program.Frames(7);
        return pager;
    }

    [Fact]
    public void DragPagesOneStepTowardTheFlickAndTellsLua()
    {
        RectTransform[] tabs;
        var pager = Pager(out tabs);
        Program.Press(800);
        Program.Press(700);
        // While pressed, the content follows the pointer: 700−800 = −100. The mask exists only
        // during the drag.
        Near(new Vector3(-100, 0, 0), pager.scollObj.localPosition);
        Assert.True(GameObject.Find("UIRoot/TopLayer/Mask"));
        Drag(670);
        Near(new Vector3(-130, 0, 0), pager.scollObj.localPosition);
        // Releasing a leftward flick from page 3 tells Lua the next stage, 4.
        Assert.Equal(4.0, Program.Stage());
        Assert.False(GameObject.Find("UIRoot/TopLayer/Mask"));
    }

    [Fact]
    public void ReleaseMovesAtMostOnePageAndDragIsClampedBySetScrollSize()
    {
        RectTransform[] tabs;
        var pager = Pager(out tabs);
        // Dragging 700 pixels still advances only one page.
        Drag(800, 700, 400, 100);
        Assert.Equal(4.0, Program.Stage());
        pager.DOLocalMoveX(3, 0, tabs[2], null);
        Program.Frames(7);
        pager.SetScrollSize(1);
        // After SetScrollSize(1), a rightward drag of 1100 stops at 730.
        Drag(100, 200, 1200);
        Near(new Vector3(730, 0, 0), pager.scollObj.localPosition);
    }

    [Fact]
    public void TapsPressesOverButtonsAndCancelDoNotPage()
    {
        RectTransform[] tabs;
        var pager = Pager(out tabs);
        // A 40-pixel move, presses at y 60 over the buttons and the release do not page, so Lua
        // records no stage.
        Drag(800, 760);
        Program.Press(640, 60);
        Program.Press(400, 60);
        Program.Release();
        Assert.Null(Program.Stage());
        // After Cancel, dragging no longer moves the content. After Active, it follows again, and
        // right after release it still sits 200 to the left.
        pager.Cancel();
        Drag(800, 600);
        Near(Vector3.zero, pager.scollObj.localPosition);
        pager.Active();
        Drag(800, 600);
        Near(new Vector3(-200, 0, 0), pager.scollObj.localPosition);
    }

    [Fact]
    public void TabClickScrollsCallsBackResizesAndMovesTheIndicator()
    {
        RectTransform[] tabs;
        Transform indicator;
        var pager = Program.BuildPager(out tabs, out indicator);
        Program.Frames(1);
        int called = 0;
        // Jumps to page 4 with offset 730 and tab 3. The callback runs once, after the move ends
        // between frames 5 and 7.
        pager.DOLocalMoveX(4, 730, tabs[3], () => called++);
        Program.Frames(5);
        Assert.Equal(0, called);
        Program.Frames(2);
        Assert.Equal(1, called);
        Near(new Vector3(-730, 0, 0), pager.scollObj.localPosition);
        // The indicator follows tab 3, which widens to 204 while the other tabs stay 125.
        Near(new Vector3(128, -50, 0), indicator.localPosition);
        Assert.Equal(new[] { 125f, 125f, 125f, 204f, 125f }, Array.ConvertAll(tabs, t => t.sizeDelta.x));
        // A longer jump of 1476 takes between 13 and 15 frames.
        pager.DOLocalMoveX(1, -1476, tabs[0], null);
        Program.Frames(13);
        Assert.NotEqual(1476, pager.scollObj.localPosition.x);
        Program.Frames(2);
        Near(new Vector3(1476, 0, 0), pager.scollObj.localPosition);
        // A width set by hand on tab 1 survives a move to tab 0.
        tabs[1].sizeDelta = new Vector2(300, 160);
        pager.DOLocalMoveX(1, -1476, tabs[0], null);
        Program.Frames(7);
        Assert.Equal(300, tabs[1].sizeDelta.x);
        // Reads the tween engine's private list of live tweens. Starting a new move one frame into
        // another must leave no extra tween behind once both have ended.
        var engine = (System.Collections.ICollection)typeof(DG.Tweening.Tween).Assembly.GetType("DG.Tweening.DOTweenComponent").GetField("tweens", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        int alive = engine.Count;
        pager.DOLocalMoveX(2, -730, tabs[1], null);
        Program.Frames(1);
        pager.DOLocalMoveX(1, -1476, tabs[0], null);
        Program.Frames(7);
        Assert.Equal(alive, engine.Count);
    }
}
