/*
 * Lets the player drag a horizontal strip of five pages and reports the chosen page to Lua. It
 * also tweens the strip and the widths of its buttons when a page is selected by id. init must run
 * first, since it sets the strip, canvas, camera and the tween table. Update then polls input each
 * frame while the strip is touchable and the press lands on an allowed spot. A press that moves
 * more than 80 units becomes a drag: an invisible mask is placed on the top layer and canClick is
 * cleared. On release, the page index moves at most one step toward the projected page.
 * DOLocalMoveX also sets that index.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

[LuaCallCSharp]
public class MainScrollMove : MonoSingleton<MainScrollMove>
{
    /// <summary>
    /// END means no press is being tracked; START means a press was captured and drag handling is
    /// running.
    /// </summary>
    enum STAGE
    {
        END,
        START,
    }
    List<RaycastResult> results = new List<RaycastResult>();
    /// <summary>
    /// Reused for every raycast, so each check only updates its position.
    /// </summary>
    PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
    private bool active;
    private STAGE begin = STAGE.END;
    private float transBeginPosX;
    Vector2 moveBeginPos;
    float lastPosX;

    public void SetActive(bool act)
    {
        // Multi-touch is turned off while dragging is enabled.
        Input.multiTouchEnabled = !act;
        active = act;
    }

    public bool GetActive()
    {
        return active;
    }
    /// <summary>
    /// Page boundaries on the strip's x are −1095, −365, 365 and 1103 (integer division). A release
    /// point counts one page for each boundary it lies beyond.
    /// </summary>
    List<int> interval = new List<int> { (-730 - 730 /2), (-730 / 2), (730 / 2), 1103 };
    /// <summary>
    /// Resting x per page; during a drag, x is clamped between the first entry and the entry chosen
    /// by beginIndex.
    /// </summary>
    List<int> EndPos = new List<int> { -1460, -730, 0, 730, 1476 };
    public Transform scollObj;
    bool _touchable = false;// 是否可点击

    Canvas canvas;
    Camera uicamera;
    float lastUpdatePos;
    Transform active_img;

    GameObject mask;
    bool canClick;
    /// <summary>
    /// Holds the width tween last started for each button, so a newer one can kill it.
    /// </summary>
    Dictionary<RectTransform, Tween> ts;
    LuaEnv luaenv;
    int lastId;
    void Start()
    {
        mask = null;
        luaenv = MonoSingleton<XLuaManager>.Instance.GetLuaEnv();
    }
    private RectTransform lastRect;
    public void init(GameObject obj, GameObject ac)
    {
        SetActive(true);
        _touchable = true;
        scollObj = obj.transform;
        transBeginPosX = 0;

        canvas = GameObject.Find("UIRoot/ScrollLayer").GetComponent<Canvas>();
        uicamera = GameObject.Find("UIRoot/UICamera").GetComponent<Camera>();
        moveBeginPos = Vector2.zero;
        lastUpdatePos = 0;
        canClick = true;
        if (ts != null)
        {
            ts.Clear();
        }
        ts = new Dictionary<RectTransform, Tween>();
    }

    public void LoadActive(Transform ac)
    {
        active_img = ac;
    }

    public void Active()
    {
        _touchable = true;
    }

    public void Cancel()
    {
        _touchable = false;
    }

    void destroyMask()
    {
        canClick = true;
        if (mask)
        {
            GameObject.Destroy(mask);
            mask = null;
        }
    }

    void createMask()
    {
        canClick = false;
        // canClick is cleared even when no mask is made. A mask is created only once, and only
        // while a press is tracked.
        if (mask != null) return;
        if (begin == STAGE.END) return;
        mask = new GameObject("Mask");
        mask.AddComponent<Image>();
        mask.transform.parent = GameObject.Find("UIRoot/TopLayer").transform;
        mask.transform.localPosition = Vector3.zero;
        // Alpha 0 keeps the mask invisible.
        mask.GetComponent<Image>().color = new Color(255, 255, 255, 0);
    }
    void Update()
    {
        // Maps the strip's x to the indicator at a scale of 640/3650. For example, −730 gives
        // −128, so the indicator sits at +128.
        float result = scollObj.localPosition.x / 3650 * 640;
        if (active_img)
        {
            if (lastUpdatePos != result)
            {
                lastUpdatePos = result;
                active_img.localPosition = new Vector3(-lastUpdatePos, -50, 0);
            }
        }     
        if (_touchable && IsPointerOverGameObject(Input.mousePosition))
        {
            UpdateToMousePosition();
            
        }
        else
        {
            // Outside an allowed press, any mask is removed and clicks are enabled again.
            destroyMask();
        }
    }

    int beginIndex;
    public void SetScrollSize(int index)
    {
        beginIndex = index;
    }
    void UpdateToMousePosition()
    {
        if (Input.GetMouseButton(0) && GetActive())
        {
            // First frame of a press: pauses strip tweens and records the strip's x and the
            // pointer's position in the scroll canvas's space.
            if (begin == STAGE.END)
            {
                begin = STAGE.START;
                scollObj.DOPause();
                transBeginPosX = scollObj.localPosition.x;
                Vector3 worldPos = uicamera.ScreenToWorldPoint(Input.mousePosition);
                Vector2 pos = canvas.transform.InverseTransformPoint(worldPos);
                moveBeginPos = pos;
                lastPosX = moveBeginPos.x;
            }

            if (begin == STAGE.START)
            {
                // Read before the strip moves, so at release it holds the previous frame's x.
                lastPosX = scollObj.localPosition.x;
                Vector3 worldPos = uicamera.ScreenToWorldPoint(Input.mousePosition);
                Vector2 pos = canvas.transform.InverseTransformPoint(worldPos);

                float x = transBeginPosX + (pos.x - moveBeginPos.x);
                // Once the pointer has moved more than 80 units, the base is reset to the strip's
                // current x and the mask is made, which turns the press into a drag.
                if (Mathf.Abs(x - transBeginPosX) > 80f)
                {
                    if (canClick)
                    {
                        transBeginPosX = lastPosX;
                        x = transBeginPosX + (pos.x - moveBeginPos.x);
                        createMask();
                    }
                }
                // The strip follows the pointer only after the drag threshold is passed.
                if (!canClick)
                {
                    // The lower bound is EndPos[0] = −1460 and the upper bound is EndPos[4 −
                    // beginIndex]. For example, beginIndex 1 gives 730, so beginIndex must lie in
                    // 0–4.
                    x = Mathf.Clamp(x, EndPos[0], EndPos[EndPos.Count - beginIndex - 1]);
                    scollObj.localPosition = new Vector3(x, 0, 0);
                }
            }
        }
        else if (Input.touchCount < 1)
        {
            // Release handling runs only while a start pointer or strip x is recorded, and both
            // are zeroed here.
            if (moveBeginPos.x != 0 || transBeginPosX != 0)
            {
                moveBeginPos = Vector2.zero;

                // distance is the last frame's movement, and the release point is projected 12
                // times that far. For example, a strip at 300 moving 10 per frame projects to 420,
                // which is beyond three boundaries, giving index 3.
                float distance = scollObj.localPosition.x - lastPosX;
                
                transBeginPosX = 0;
                int pageIndex = 0;
                foreach (var i in interval)
                {
                    if ((scollObj.localPosition.x + distance * 12) > i) pageIndex += 1;
                }

                // The stored index steps at most one page toward the counted index and is then
                // clamped to 0–4.
                if (pageIndex < lastId)
                {
                    lastId -= 1;
                }
                else if (pageIndex > lastId)
                {
                    lastId += 1;
                }

                lastId = Mathf.Clamp(lastId, 0, 4);

                if (luaenv == null) luaenv = MonoSingleton<XLuaManager>.Instance.GetLuaEnv();
                if (luaenv != null)
                {
                    // Sent only after a real drag. Lua receives 5 − lastId, matching the 5 − id
                    // stored by DOLocalMoveX.
                    if (!canClick)
                        luaenv.DoString($"UIManager:GetInstance():Broadcast(UIMessageNames.UIMain_SwitchBtnStage,{5 - lastId})");
                }

            }
            begin = STAGE.END;
            destroyMask();
        }
    }


    public void DOLocalMoveX(int id, int posX, RectTransform trans, Callback callback)
    {
        var sequence = DOTween.Sequence();
        lastId = 5 - id;
        // Duration is the distance from the strip's x to −posX times 0.0003, with a floor of 0.3
        // s. For example, moving from 0 to posX 1460 takes 0.438 s.
        float duration = Mathf.Abs(scollObj.localPosition.x > -posX ? scollObj.localPosition.x + posX : posX + scollObj.localPosition.x) * 0.0003f;
        duration = duration < 0.3f ? 0.3f : duration;
        // Stops running strip tweens so the new move is the only one driving it.
        scollObj.DOKill();
        sequence.Insert(0, scollObj.DOLocalMove(new Vector3(-posX, 0, 0), duration));
        sequence.InsertCallback(duration, () =>
        {
            if (callback != null)
            {
                callback();
            }
        });

        // Passing the same RectTransform as last time still moves the strip but leaves the button
        // widths alone.
        if (lastRect == null) lastRect = trans;
        else if (lastRect == trans)
            return;
        lastRect = trans;
        // Every Button under the parent tweens to width 125 and the chosen one to 204, with height
        // fixed at 160, over the strip's duration.
        Button[] parentButtons = trans.parent.GetComponentsInChildren<Button>();
        for (int i = 0; i < parentButtons.Length; i++)
        {
            var itemBtn = parentButtons[i];
            // Running size tweens are killed first so two tweens do not drive one button.
            if (ts.ContainsKey(itemBtn.rectTransform()) && ts[itemBtn.rectTransform()].IsPlaying())
            {
                ts[itemBtn.rectTransform()].Kill();
            }

            int size = 125;
            if (trans == itemBtn.rectTransform())
            {
                size = 204;
            }
            ts[itemBtn.rectTransform()] = DOTween.To((_value) =>
            {
                itemBtn.rectTransform().sizeDelta = new Vector2(_value, 160f);
            }, itemBtn.rectTransform().sizeDelta.x, size, duration);
        }
    }

    public bool IsPointerOverGameObject(Vector2 screenPosition)
    {
        // While a press is tracked, this always answers true, so the drag continues wherever the
        // pointer goes.
        if (begin == STAGE.START)
            return true;
        if (Input.GetMouseButton(0))
        {
            
            eventDataCurrentPosition.position = screenPosition;

            results.Clear();

            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            var isNone = true;
            foreach (var item in results)
            {
                // Returns true only when there are no UI hits or every hit's distance lies between
                // 849 and 851 inclusive. It returns false when the button is not held.
                if (item.distance < 849 || item.distance > 851)
                {
                    isNone = false;
                }
            }
            return isNone;
        }
        return false;
    }
}
