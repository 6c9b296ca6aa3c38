/*
 * Sends the game's log messages to Unity's console at three levels: info, warning and error.
 */
using System;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// The game's log: every message goes to Unity's console.
    /// </summary>
    public static class WxLogger
    {
        public static void Info(string message)
        {
            Debug.Log(message);
        }

        public static void Info(object message)
        {
            Debug.Log(message);
        }

        public static void Warn(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Warn(Exception exception)
        {
            // Logs the exception as a warning, with its text only.
            Debug.LogWarning(exception);
        }

        public static void Err(string message)
        {
            Debug.LogError(message);
        }

        public static void Err(object message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Also called as an extension: ex.Err().
        /// </summary>
        public static void Err(this Exception exception)
        {
            // This overload is more specific than Err(object), so an Exception argument binds
            // here. LogException keeps the exception's stack trace in the console.
            Debug.LogException(exception);
        }
    }
}
