// Stand-in for the AjaxPro library (not served by NuGet), written from this project's callers only.
using System;

namespace AjaxPro
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AjaxNonSerializableAttribute : Attribute { }

    public static class Utility
    {
        public static void RegisterTypeForAjax(Type type)
        {
        }
    }
}
