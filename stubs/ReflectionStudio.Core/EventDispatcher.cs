// Stand-in for ReflectionStudio.Core's EventDispatcher: the status line goes to standard output,
// in place of the report window's status bar.
using System;

namespace ReflectionStudio.Core.Events
{
    public class EventDispatcher
    {
        public static EventDispatcher Instance { get; } = new EventDispatcher();

        public void RaiseStatus(string message, StatusEventType type)
        {
            Console.WriteLine(message);
        }
    }
}
