// Stand-in for ReflectionStudio.Core's Tracer: only Error, which writes to standard error.
using System;

namespace ReflectionStudio.Core
{
    public static class Tracer
    {
        public static void Error(string message, Exception exception)
        {
            Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + message);
        }
    }
}
