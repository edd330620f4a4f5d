// Stand-in for the AjaxPro library (not served by NuGet), written from this project's callers only.
// RegisterTypeForAjax puts on the page a client object named by the type's full name, with one function for
// each [AjaxMethod] method; a call posts its arguments, by parameter name, as JSON to AjaxHandler
// (registered in Web.config for ajaxpro/*.ashx), which invokes the method and answers {value} or {error}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Compilation;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace AjaxPro
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AjaxNonSerializableAttribute : Attribute { }

    public static class Utility
    {
        // a proxy function's arguments are its method's parameters, then an optional callback:
        // with one the call is asynchronous, without it the answer is returned
        const string Call = @"function ajaxproCall(url, names, args) {
    var data = {}, callback = args[names.length], x = new XMLHttpRequest();
    for (var i = 0; i < names.length; i++) data[names[i]] = args[i];
    x.open('POST', url, !!callback);
    x.setRequestHeader('Content-Type', 'application/json');
    function done() { var res = JSON.parse(x.responseText); if (callback) callback(res); return res; }
    if (callback) x.onload = done;
    x.send(JSON.stringify(data));
    return callback ? null : done();
}";

        public static void RegisterTypeForAjax(Type type)
        {
            var page = (Page)HttpContext.Current.Handler;
            var json = new JavaScriptSerializer();
            var js = new StringBuilder();
            var name = "window";
            foreach (var part in type.FullName.Split('.'))
                js.AppendFormat("{0} = {0} || {{}};\n", name += "." + part);
            foreach (var m in type.GetMethods().Where(m => m.IsDefined(typeof(AjaxMethodAttribute), false)))
                js.AppendFormat("{0}.{1} = function () {{ return ajaxproCall({2}, {3}, arguments); }};\n", name, m.Name,
                    json.Serialize(page.ResolveUrl("~/ajaxpro/" + type.FullName + ".ashx?method=" + m.Name)),
                    json.Serialize(m.GetParameters().Select(p => p.Name)));
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), "ajaxproCall", Call, true);
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), type.FullName, js.ToString(), true);
        }
    }

    public class AjaxHandler : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            var json = new JavaScriptSerializer();
            object answer;
            try
            {
                var type = BuildManager.GetType(Path.GetFileNameWithoutExtension(context.Request.FilePath), true);
                var name = context.Request.QueryString["method"];
                var method = type.GetMethod(name);
                if (method == null || !method.IsDefined(typeof(AjaxMethodAttribute), false))
                    throw new MissingMethodException(type.FullName, name);
                var args = json.Deserialize<Dictionary<string, object>>(new StreamReader(context.Request.InputStream).ReadToEnd());
                var values = method.GetParameters().Select(p => json.ConvertToType(args[p.Name], p.ParameterType)).ToArray();
                answer = new { value = Plain(method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), values)) };
            }
            catch (Exception e)
            {
                answer = new { error = (e is TargetInvocationException ? e.InnerException : e).Message };
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(json.Serialize(answer));
        }

        // the value as dictionaries and lists, leaving out members marked [AjaxNonSerializable]
        static object Plain(object o)
        {
            if (o == null || o is string || o is DateTime || o.GetType().IsPrimitive) return o;
            if (o is IEnumerable) return ((IEnumerable)o).Cast<object>().Select(Plain).ToList();
            return o.GetType().GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(AjaxNonSerializableAttribute), true))
                .ToDictionary(p => p.Name, p => Plain(p.GetValue(o, null)));
        }
    }
}
