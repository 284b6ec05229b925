/*
 * Creates the Lua environment on first request and runs the UIManager.lua resource in it before
 * returning it.
 */
using UnityEngine;
using XLua;

public class XLuaManager : MonoSingleton<XLuaManager>
{
    LuaEnv luaEnv;

    public LuaEnv GetLuaEnv()
    {
        if (luaEnv == null)
        {
            luaEnv = new LuaEnv();
            luaEnv.DoString(Resources.Load<TextAsset>("UIManager.lua").text);
        }
        return luaEnv;
    }
}
