/*
 * Reads the ClientSetting text resource once, on first access to Instance, into a map of trimmed
 * keys and values. A key missing from the file gives null from GetStringValue and false from
 * GetBoolValue.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClientSetting
{
    static ClientSetting instance;
    Dictionary<string, string> values = new Dictionary<string, string>();

    public static ClientSetting Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ClientSetting();
            }
            return instance;
        }
    }

    ClientSetting()
    {
        // One Key=Value a line.
        foreach (var line in Resources.Load<TextAsset>("ClientSetting").text.Split('\n'))
        {
            int i = line.IndexOf('=');
            if (i > 0)
            {
                // For example, " Channel = 0 " stores key Channel with value 0. A repeated key
                // keeps its last value, and a line starting with = is skipped.
                values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
    }

    public bool GetBoolValue(string key)
    {
        bool value;
        return bool.TryParse(GetStringValue(key), out value) && value;
    }

    public string GetStringValue(string key)
    {
        string value;
        values.TryGetValue(key, out value);
        return value;
    }
}
