// The co-authoring extension's trace log: method entry with the argument values, return values,
// debug lines and errors, written through log4net under the logger "CoAuthor".
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using log4net;

namespace SolleNix.Extension.CoAuthor
{
    public static class IWorkLogger
    {
        private static readonly ILog _log = LogManager.GetLogger("CoAuthor");

        public static void CallEnter(MethodBase method, params Expression<Func<object>>[] args)
        {
            if (!_log.IsDebugEnabled) return;
            string values = string.Join(", ", args.Select(a =>
            {
                string name = (a.Body is UnaryExpression u ? u.Operand : a.Body) is MemberExpression m ? m.Member.Name : a.Body.ToString();
                object value;
                try { value = a.Compile()(); } catch (Exception e) { value = e.GetType().Name; }
                return name + "=" + (value ?? "null");
            }));
            _log.DebugFormat("enter {0}.{1}({2})", method?.DeclaringType?.Name, method?.Name, values);
        }

        public static void CallReturn()
        {
            _log.Debug("return");
        }

        public static void CallReturn(object result)
        {
            _log.DebugFormat("return {0}", result ?? "null");
        }

        public static void Debug(object message)
        {
            _log.Debug(message);
        }

        public static void Debug(string format, params object[] args)
        {
            if (args == null || args.Length == 0) _log.Debug(format); else _log.DebugFormat(format, args);
        }

        public static void Error(object error)
        {
            _log.Error(error is Exception e ? e.Message : error, error as Exception);
        }

        public static void Error(string format, params object[] args)
        {
            if (args == null || args.Length == 0) _log.Error(format); else _log.ErrorFormat(format, args);
        }
    }
}
