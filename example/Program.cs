/*
 * Drives the game's components without a real engine. BuildScene creates the named cameras, UI
 * layers and event system, and Main then takes one component at a time: it adds the component,
 * sets its fields, steps 0.05-second frames through Engine.Frame and prints positions, scales and
 * flags. Pointer input is faked by writing the static Input fields before a frame. The Lua side is
 * reached through the environment that XLuaManager holds. BuildScene has to run first, because
 * BuildPager finds UIRoot/ScrollLayer and UIRoot/TopLayer by path. A scene load at the end shows
 * which objects survive it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the objects that the scripts find by name, adds the project's
/// components as a scene would, calls what the game's Lua calls and steps frames.
/// </summary>
public static class Program
{
    /// <summary>
    /// A null parent leaves the object at the root. The position is local, so it equals the world
    /// position only for root objects.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    /// <summary>
    /// Each frame sets Time.deltaTime to 0.05 s, so Frames(10) covers half a second and Frames(20)
    /// covers one second.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(0.05f);
        }
    }

    public static void BuildScene()
    {
        // With the engine's 720-pixel screen height, size 10 gives 36 pixels per unit and size 360
        // gives one pixel per unit.
        Make("Camera_3D", null, new Vector3(0, 0, -20)).AddComponent<Camera>().orthographicSize = 10;
        Make("Camera_sweet", null, new Vector3(0, 0, -100)).AddComponent<Camera>().orthographicSize = 360;
        var uiRoot = Make("UIRoot").transform;
        // UICamera sits 850 units in front of ScrollLayer and 750 in front of TopLayer, which is
        // at -100. Size 360 makes one unit one screen pixel, so screen x is world x plus 640.
        var uiCamera = Make("UICamera", uiRoot, new Vector3(0, 0, -850)).AddComponent<Camera>();
        uiCamera.orthographicSize = 360;
        // Both layers render through UICamera, and the event system's raycast skips graphics whose
        // canvas has no worldCamera.
        Make("ScrollLayer", uiRoot).AddComponent<Canvas>().worldCamera = uiCamera;
        Make("TopLayer", uiRoot, new Vector3(0, 0, -100)).AddComponent<Canvas>().worldCamera = uiCamera;
        // Enabling the EventSystem makes it EventSystem.current.
        Make("EventSystem").AddComponent<EventSystem>();
    }

    /// <summary>
    /// The paging main screen: the content under ScrollLayer at 850 from UICamera, five tab buttons
    /// and the indicator on TopLayer, and the pager itself, initialised as the game's Lua does.
    /// </summary>
    public static MainScrollMove BuildPager(out RectTransform[] tabs, out Transform indicator)
    {
        // Content is centred on the ScrollLayer origin, so its 3650 width spans x from -1825 to
        // 1825 and covers the whole 1280-pixel screen.
        var content = Make("Content", GameObject.Find("UIRoot/ScrollLayer").transform);
        content.AddComponent<Image>().rectTransform().sizeDelta = new Vector2(3650, 720);
        var tabBar = Make("Tabs", GameObject.Find("UIRoot/TopLayer").transform, new Vector3(0, -300, 0));
        tabs = new RectTransform[5];
        for (int i = 0; i < 5; i++)
        {
            // Tab centres fall at x -320, -160, 0, 160 and 320 on a bar 300 units below centre,
            // which is screen y 60 under UICamera.
            var tab = Make("Tab" + (i + 1), tabBar.transform, new Vector3(-320 + 160 * i, 0, 0));
            tab.AddComponent<Button>();
            tabs[i] = tab.AddComponent<Image>().rectTransform();
            tabs[i].sizeDelta = new Vector2(125, 160);
        }
        indicator = Make("Indicator", tabBar.transform).transform;
        var pager = Make("MainScroll");
        // Because the object is inactive when the component is added, Awake and OnEnable run
        // inside SetActive(true) rather than inside AddComponent.
        pager.SetActive(false);
        pager.AddComponent<MainScrollMove>();
        pager.SetActive(true);
        MainScrollMove.Instance.init(content, null);
        MainScrollMove.Instance.LoadActive(indicator);
        MainScrollMove.Instance.SetScrollSize(0);
        // The listener copies each value sent with UIMain_SwitchBtnStage into the Lua global
        // stage, which Stage reads back.
        XLuaManager.Instance.GetLuaEnv().DoString("UIManager:GetInstance():AddListener(UIMessageNames.UIMain_SwitchBtnStage, function(n) stage = n end)");
        return MainScrollMove.Instance;
    }

    /// <summary>Holds the pointer down at (x, y) for one frame.</summary>
    public static void Press(float x, float y = 360)
    {
        // Button 0 stays down until Release, so consecutive Press calls form a drag through each
        // position, one frame apiece. The default y of 360 is the vertical centre of the screen.
        Input.mouseButtons[0] = true;
        Input.mousePosition = new Vector3(x, y, 0);
        Frames(1);
    }

    public static void Release()
    {
        Input.mouseButtons[0] = false;
        Frames(1);
    }

    public static object Stage()
    {
        // Gives the first value the chunk returns, which is the current Lua global stage.
        return XLuaManager.Instance.GetLuaEnv().DoString("return stage")[0];
    }

    /// <summary>
    /// The object stays inactive so the caller can set fields before Awake and OnEnable run; the
    /// caller must activate it.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
    {
        var gameObject = Make(name, parent, position);
        gameObject.SetActive(false);
        return gameObject.AddComponent<T>();
    }

    public static void Main()
    {
        BuildScene();
        Console.WriteLine($"EMath.Parabola from (0,0,0) to (4,0,0), h 2, t 0.25: {EMath.Parabola(Vector3.zero, new Vector3(4, 0, 0), 2, 0.25f)}");

        var fly = Add<EffectFly>("Fly");
        fly.isBig = true;
        fly.gameObject.SetActive(true);
        fly.SetPosition(Vector3.zero, new Vector3(200, 0, 0), 50, 1);
        // Ten frames are 0.5 s. The next eleven bring the total to 1.05 s, just past the 1 s that
        // the second print reports.
        Frames(10);
        Console.WriteLine($"EffectFly.SetPosition at 0.5 s: at {fly.transform.position}, facing {fly.transform.localEulerAngles}, scale {fly.transform.localScale}");
        Frames(11);
        Console.WriteLine($"EffectFly.SetPosition at 1 s: at {fly.transform.position}, scale {fly.transform.localScale}");
        fly.SetPosition_3D(Vector3.zero, new Vector3(180, 0, 0), 50, 1);
        Frames(21);
        // With these cameras, (180,0,0) seen by Camera_sweet lands at screen x 820, which
        // Camera_3D at 36 pixels per unit maps back to world x 5.
        Console.WriteLine($"EffectFly.SetPosition_3D: (180,0,0) of Camera_sweet ends at {fly.transform.position} of Camera_3D");

        var fire = Add<FireMove>("Fire");
        var animator = fire.gameObject.AddComponent<Animator>();
        fire.target = Make("FireTarget", null, new Vector3(300, 200, 0)).transform;
        fire.cube = Make("Cube", fire.transform);
        fire.BPos = new Vector3(10, 10, 0);
        fire.gameObject.SetActive(true);
        // One frame lets Start run before MoveToTarget is called.
        Frames(1);
        fire.MoveToTarget();
        Console.Write($"FireMove.MoveToTarget: animator on {animator.enabled}, cube at {fire.cube.transform.localPosition}");
        Frames(5);
        Console.WriteLine($", after 0.2 s at {fire.transform.localPosition}, cube at {fire.cube.transform.localPosition}");
        // Turning the object off and on again runs OnDisable and then OnEnable, and the next print
        // shows their effect on the animator.
        fire.gameObject.SetActive(false);
        fire.gameObject.SetActive(true);
        fire.SetInitPos();
        Console.WriteLine($"FireMove re-enabled: animator on {animator.enabled}; SetInitPos: at {fire.transform.localPosition}");

        var arrow = Add<NormalMove>("Arrow");
        arrow.target = Make("ArrowTarget", null, new Vector3(100, 100, 0)).transform;
        arrow.gameObject.SetActive(true);
        Frames(7);
        Console.WriteLine($"NormalMove after 0.3 s: at {arrow.transform.localPosition}, rotation {arrow.transform.localEulerAngles}");

        var line = Add<LineToScale>("Line");
        line.t_pos = Make("LineEnd", null, new Vector3(0, 200, 0)).transform;
        line.lineL = 100;
        line.gameObject.SetActive(true);
        // Writes without a newline so that the reading taken after t_pos moves completes the same
        // console line.
        Console.Write($"LineToScale on enable: scale {line.transform.localScale}, rotation {line.transform.localEulerAngles}");
        line.t_pos.localPosition = new Vector3(-300, 0, 0);
        // One frame lets Update react to the moved end point.
        Frames(1);
        Console.WriteLine($"; t_pos moved: scale {line.transform.localScale}, rotation {line.transform.localEulerAngles}");

        var outline = Make("Label").AddComponent<GraphicOutline>();
        outline.effectDistance = new Vector2(2, 2);
        // One triangle with corners at (0,0,0), (10,0,0) and (0,10,0).
        var verts = new List<UIVertex> { new UIVertex(), new UIVertex { position = new Vector3(10, 0, 0) }, new UIVertex { position = new Vector3(0, 10, 0) } };
        var vh = new VertexHelper();
        vh.AddUIVertexTriangleStream(verts);
        outline.ModifyMesh(vh);
        // Reading back into the same list replaces its three vertices with everything ModifyMesh
        // left in the helper. The print indexes 24, so the list must then hold at least 25
        // vertices.
        vh.GetUIVertexStream(verts);
        Console.WriteLine($"GraphicOutline.ModifyMesh: 3 vertices became {verts.Count}; first copy at {verts[0].position}, original last at {verts[24].position}");

        Console.WriteLine($"LuaMacro: ServerURL {LuaMacro.ServerURL}, ResUpdateURL {LuaMacro.ResUpdateURL}, ServerSuffix '{LuaMacro.ServerSuffix}', IsShowLogin {LuaMacro.IsShowLogin}, AdDisable {LuaMacro.AdDisable}");

        Add<MainBackground>("MainBackground").gameObject.SetActive(true);
        // One frame lets Start run before OnHide is called.
        Frames(1);
        MainBackground.Instance.OnHide();
        Console.Write($"MainBackground: shown after OnHide {MainBackground.Instance.gameObject.activeSelf}");
        MainBackground.Instance.OnShow();
        Console.WriteLine($", after OnShow {MainBackground.Instance.gameObject.activeSelf}");

        RectTransform[] tabs;
        Transform indicator;
        var pager = BuildPager(out tabs, out indicator);
        // One frame lets Start run before the first move.
        Frames(1);
        pager.DOLocalMoveX(3, 0, tabs[2], () => Console.WriteLine("MainScrollMove.DOLocalMoveX(3, 0): callback called"));
        Frames(7);
        // At screen x 800 and y 360 the pointer is over Content only, since the tab bar sits at
        // screen y 60. It then moves 100 pixels left and then 30 more; UICamera maps these to 100
        // and 30 units.
        Press(800);
        Press(700);
        // The cast to bool gives false when Find finds no active object at that path.
        Console.Write($"MainScrollMove drag: content at {pager.scollObj.localPosition}, mask {(bool)GameObject.Find("UIRoot/TopLayer/Mask")}");
        Press(670);
        Release();
        Console.WriteLine($"; release: Lua's UIManager got {Stage()}, mask {(bool)GameObject.Find("UIRoot/TopLayer/Mask")}");
        pager.DOLocalMoveX(4, 730, tabs[3], null);
        Frames(7);
        Console.WriteLine($"MainScrollMove.DOLocalMoveX(4, 730): content at {pager.scollObj.localPosition}, indicator at {indicator.localPosition}, tab widths {tabs[2].sizeDelta.x} {tabs[3].sizeDelta.x}");

        // The stub's scene load destroys every root object not marked with DontDestroyOnLoad, and
        // Find skips destroyed objects, so the two flags show what survives.
        SceneManager.LoadScene("Main");
        Console.WriteLine($"After a scene load: MainBackground kept {(bool)GameObject.Find("MainBackground")}, pager kept {(bool)GameObject.Find("MainScroll")}");
    }
}
