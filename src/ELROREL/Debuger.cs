using UnityEngine;

/// <summary>
/// Log output, handed on to Debug.Log.
/// </summary>
public static class Debuger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}
