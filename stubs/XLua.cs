// Stand-in for xLua: LuaEnv runs each chunk for real in Lua through MoonSharp.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;

namespace XLua
{
    public class LuaCallCSharpAttribute : Attribute
    {
    }

    public class LuaEnv
    {
        readonly Script script = new Script();

        static LuaEnv()
        {
            // MoonSharp sees the UnityEngine namespace of these stand-ins, looks for Unity's assets
            // for its own script loader and prints that it found none; that line is left out.
            var output = Console.Out;
            Console.SetOut(TextWriter.Null);
            RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle);
            Console.SetOut(output);
        }

        public object[] DoString(string chunk)
        {
            var result = script.DoString(chunk);
            return result.Type == DataType.Tuple ? result.Tuple.Select(v => v.ToObject()).ToArray() : new[] { result.ToObject() };
        }
    }
}
