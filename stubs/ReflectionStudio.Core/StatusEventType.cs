// Stand-in for ReflectionStudio.Core's StatusEventType: the kinds of status line that the report raises.
namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType
    {
        Information,
        BusyStart,
        Finished
    }
}
