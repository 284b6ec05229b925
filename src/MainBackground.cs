/*
 * A Lua-callable singleton background that survives scene loads and is shown or hidden by toggling
 * its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

[LuaCallCSharp]
public class MainBackground : MonoSingleton<MainBackground>
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnShow()
    {
        gameObject.SetActive(true);
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }
}
