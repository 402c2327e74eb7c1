/*
 * Wraps Unity's logging behind a static switch; _showMessages starts false and nothing here sets
 * it, so Log, LogError and LogWarning print nothing.
 */
using UnityEngine;

public class MyDebug  {

    static bool _showMessages = false;

    public static void Log(string msg)
    {
        if (_showMessages)
        {
            Debug.Log(msg);
        }
    }

    public static void LogError(string msg)
    {
        if (_showMessages)
        {
            Debug.LogError(msg);
        }
    }

    public static void LogWarning(string msg)
    {
        if (_showMessages)
        {
            Debug.LogWarning(msg);
        }
    }
}
