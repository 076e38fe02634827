// Stand-in for ReflectionStudio.Core's PathHelper: the application's folder.
using System;

namespace ReflectionStudio.Core.Helper
{
    public static class PathHelper
    {
        public static string ApplicationPath
        {
            get { return AppContext.BaseDirectory; }
        }
    }
}
