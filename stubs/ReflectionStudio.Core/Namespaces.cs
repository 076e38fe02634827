// Stand-in for ReflectionStudio.Core: namespaces that FLTRMATMOVData imports and uses nothing from.
// A namespace exists in an assembly only through a type, so each holds one, internal.
namespace ReflectionStudio.Core.CollectionsGeneric
{
    internal static class Namespace
    {
    }
}

namespace ReflectionStudio.Core.ComponentModel
{
    internal static class Namespace
    {
    }
}
