using UnityEngine;

namespace QFrame
{
    /// <summary>
    /// Formatted logging to the engine console; without arguments the text is logged as it is.
    /// </summary>
    public static class Log
    {
        public static void Info(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void Warning(string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            if (format == null || args == null || args.Length == 0)
            {
                return format;
            }
            return string.Format(format, args);
        }
    }
}
