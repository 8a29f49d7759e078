using System;
using System.IO;

namespace EntityWrappers.Tests
{
    /// <summary>Captures what the stand-in's message window (standard error) shows during an action.</summary>
    internal static class MessageWindow
    {
        public static string Capture(Action action)
        {
            TextWriter previous = Console.Error;
            StringWriter window = new StringWriter();
            Console.SetError(window);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(previous);
            }

            return window.ToString();
        }
    }
}
