namespace daldaTia.Utilities
{
    using System;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Breakpoints are fun, but creating debug-only code is not.  Using checkpoints during development
    /// improves readability.  If a developer does not remove all of them before releasing code into
    /// the field, well, that's what peer code reviews are for.
    /// </summary>
    public static class Checkpoint
    {
        private const string INDENT_SPACE = "    ";
        /// <summary>
        /// Null until the first Hide. Hiding matches the exact declaring type, so subclasses and
        /// nested types are separate entries.
        /// </summary>
        private static List<Type> HiddenClassList { get; set; }

        /// <summary>
        /// Instances whose properties are being dumped on the current thread, outermost first.
        /// </summary>
        [ThreadStatic]
        private static List<object> dumpPath;
        #region asserts

        #region hide/show checkpoints

        /// <summary>
        /// stop calls like checkpoint.method from actually showing up.
        /// </summary>
        public static void Hide()
        {
            // The caller is found by its frame position, so this must be called directly from the
            // code being hidden.
            Hide(GetCallerMethod().DeclaringType);
        }

        /// <summary>
        /// same as hide() but for the specified type instead of the calling type
        /// </summary>
        public static void Hide(Type t)
        {
            if (HiddenClassList == null)
            {
                HiddenClassList = new List<Type>();
            }

            // Hiding twice adds only one entry, so a single Show resumes the type.
            if (!HiddenClassList.Contains(t))
            {
                HiddenClassList.Add(t);
            }
        }

        /// <summary>
        /// resume checkpoints for the calling class
        /// </summary>
        public static void Show()
        {
            Show(GetCallerMethod().DeclaringType);
        }

        /// <summary>
        /// resume checkpoints for the specified class
        /// </summary>
        public static void Show(Type t)
        {
            if (HiddenClassList != null && HiddenClassList.Contains(t))
            {
                HiddenClassList.Remove(t);
            }
        }

        #endregion

        private static MethodBase GetCallerMethod()
        {
            StackTrace st = new StackTrace();
            // Frame 0 is this method, 1 is the public Checkpoint entry point, and 2 is its caller.
            // Adding another layer between them shifts the frame and picks the wrong type.
            return st.GetFrames()[2].GetMethod();
        }

        /// <summary>
        /// check if calling class has been hidden
        /// </summary>
        public static bool IsHidden()
        {
            return IsHidden(Checkpoint.GetCallerMethod().DeclaringType);
        }

        /// <summary>
        /// check if specified class has been hidden
        /// </summary>
        public static bool IsHidden(Type t)
        {
            bool result = false;
            if (HiddenClassList != null)
            {
                result = HiddenClassList.Contains(t);
            }

            return result;
        }

        /// <summary>
        /// Display class, method, and parameters
        /// </summary>
        public static void Method()
        {
            MethodBase method = Checkpoint.GetCallerMethod();
            if (Checkpoint.IsHidden(method.DeclaringType))
            {
                return;
            }

            // class.method
            StringBuilder methodSignature = new StringBuilder();
            // Produces "Namespace.Class::Method".
            methodSignature.AppendFormat("{0}.{1}::{2}",
                method.DeclaringType.Namespace,
                method.DeclaringType.Name,
                method.Name);

            // parameters
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters != null && parameters.Length > 0)
            {
                methodSignature.AppendLine();
                methodSignature.AppendLine("(");

                foreach (ParameterInfo p in parameters)
                {
                    // ParameterInfo.ToString gives "Type name".
                    methodSignature.AppendLine(p.ToString());
                }

                methodSignature.Append(")");
            }

            MessageBox.Show(methodSignature.ToString(), "Method");
        }

        /// <summary>
        /// Display class, method, and parameters with values.
        /// Right now we only dump the public properties...
        /// </summary>
        /// <param name="values">list of parameter values to display with a one-to-one mapping with the calling method's parameters</param>
        public static void MethodEx(params object[] values)
        {
            MethodBase method = Checkpoint.GetCallerMethod();
            if (Checkpoint.IsHidden(method.DeclaringType))
            {
                return;
            }

            // class.method
            string methodSignature = string.Format("{0}.{1}::{2}",
                method.DeclaringType.Namespace,
                method.DeclaringType.Name,
                method.Name);

            StringBuilder paramValues = new StringBuilder();

            // parameters
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters != null && parameters.Length > 0)
            {
                paramValues.AppendLine();
                paramValues.AppendLine("(");

                // Values are matched by position and must match the parameter count exactly.
                // Otherwise only one marker line is shown and no values.
                if (values != null && values.Length == parameters.Length)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        paramValues.Append(parameters[i].ToString());
                        object parameterValue = values[i];

                        if (parameterValue == null)
                        {
                            paramValues.AppendLine(" = null");
                        }
                        else if (parameters[i].ParameterType.IsPrimitive
                            || parameters[i].ParameterType == typeof(string))
                        {
                            // Primitives and strings are shown quoted. Everything else is dumped
                            // through its public instance properties.
                            paramValues.AppendFormat(" = \"{0}\"", parameterValue);
                            paramValues.AppendLine();
                        }
                        else
                        {
                            paramValues.AppendLine(" = ");
                            paramValues.Append(Checkpoint.ObjectValue(Checkpoint.INDENT_SPACE, parameters[i].ParameterType, parameterValue));
                        }
                    }
                }
                else
                {
                    paramValues.AppendLine("<bad> value list does not match parameter list");
                }

                paramValues.Append(")");
            }
            else
            {
                paramValues.Append("()");
            }

            string signature = methodSignature + paramValues.ToString();
            MessageBox.Show(signature, "Method");
        }

        /// <summary>
        /// Call this when you need to retrieve specific values in a complex class instance.
        /// </summary>
        /// <remarks>
        /// This doesn't retrieve anything besides the public properties because it shouldn't have
        /// to.  If it's not public then it probably doesn't need to be displayed for a checkpoint.
        /// Also, public properties typically have accessors and that's how we should access stuff.
        /// </remarks>
        /// <param name="indent">adds extra space at the beginning of each line</param>
        /// <param name="t">instance type</param>
        /// <param name="instance">actual data</param>
        /// <returns>human readable values of the public properties of an instance</returns>
        private static string ObjectValue(string indent, Type t, object instance)
        {
            if (dumpPath == null)
            {
                dumpPath = new List<object>();
            }

            // An instance already being dumped further up is not expanded again.
            if (dumpPath.Exists(o => ReferenceEquals(o, instance)))
            {
                return indent + "<cycle> already shown above" + Environment.NewLine;
            }

            StringBuilder instanceValue = new StringBuilder();

            // A type with no public properties prints its ToString. Indexed properties are listed
            // by signature and never invoked, since they need arguments.
            PropertyInfo[] properties = t.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            if (properties == null || properties.Length == 0)
            {
                instanceValue.AppendFormat("{0}{1}", indent, instance);
                instanceValue.AppendLine();
            }

            if (properties != null)
            {
                foreach (PropertyInfo property in properties)
                {
                    instanceValue.AppendFormat("{0}{1} = ", indent, property.Name);
                    ParameterInfo[] propertyParameters = property.GetIndexParameters();
                    if (propertyParameters.Length > 0)
                    {
                        instanceValue.Append("[");
                        for (int i = 0; i < propertyParameters.Length; i++)
                        {
                            if (i > 0)
                            {
                                instanceValue.Append(", ");
                            }

                            ParameterInfo propertyParameter = propertyParameters[i];

                            instanceValue.AppendFormat("{0} {1}",
                                                       propertyParameter.ParameterType.Name,
                                                       propertyParameter.Name);
                        }

                        instanceValue.AppendLine("]");
                    }
                    else
                    {
                        // The nested dump uses the declared property type, not the runtime type of
                        // the value.
                        dumpPath.Add(instance);
                        try
                        {
                            instanceValue.Append(Checkpoint.ObjectValue(indent, property, property.GetValue(instance)));
                        }
                        finally
                        {
                            dumpPath.RemoveAt(dumpPath.Count - 1);
                        }
                    }
                }
            }

            return instanceValue.ToString();
        }

        /// <summary>
        /// Call this when you need to retrieve specific values in a complex class instance and
        /// you want more than just 1 level of recursion
        /// </summary>
        /// <param name="indent">adds extra space at the beginning of each line</param>
        /// <param name="p">PropertyInfo that describes the type and data</param>
        /// <param name="value">an object of type p</param>
        /// <returns>human readable value of the property</returns>
        private static string ObjectValue(string indent, PropertyInfo p, object value)
        {
            StringBuilder propertyValue = new StringBuilder();

            bool fAppendLine = true;

            if (value == null)
            {
                propertyValue.Append("null");
            }
            else if (p.PropertyType == typeof(string))
            {
                propertyValue.AppendFormat("\"{0}\"", (string)value);
            }
            else if (p.PropertyType.IsPrimitive)
            {
                propertyValue.AppendFormat("\"{0}\"", value);
            }
            else if (p.PropertyType.IsArray
                || (p.PropertyType.IsGenericType && p.PropertyType.Name.StartsWith("List`")))
            {
                propertyValue.Append("[");

                foreach (object listValue in (System.Collections.IEnumerable)value)
                {
                    propertyValue.AppendFormat("{0}, ", listValue);
                }

                propertyValue.Append("]");
            }
            else if (p.PropertyType == typeof(DateTime))
            {
                propertyValue.Append((DateTime)value);
            }
            else if (p.PropertyType.IsClass || p.PropertyType.IsInterface)
            {
                // AppendLine has to be the first operation here.  We want the Object on a separate line.
                propertyValue.AppendLine();
                propertyValue.Append(Checkpoint.ObjectValue(indent + Checkpoint.INDENT_SPACE, p.PropertyType, value));
                fAppendLine = false;
            }
            else
            {
                // Structs and enums that are not primitives are shown through ToString.
                propertyValue.AppendFormat("{0}", value);
            }

            if (fAppendLine)
            {
                propertyValue.AppendLine();
            }

            return propertyValue.ToString();
        }

        /// <summary>
        /// Nice method for displaying an exception
        /// </summary>
        /// <param name="ex"></param>
        public static void Exception(Exception ex)
        {
            // Hidden callers get no dialog. Otherwise ex must not be null.
            if (Checkpoint.IsHidden(Checkpoint.GetCallerMethod().DeclaringType))
            {
                return;
            }

            StringBuilder info = new StringBuilder();
            info.AppendLine(ex.Message);
            info.AppendLine();
            info.Append(ex.StackTrace);

            MessageBox.Show(info.ToString(), "Exception");
        }

        /// <summary>
        /// Now we don't have to type out MessageBox all the time to display a message
        /// </summary>
        /// <param name="message"></param>
        public static void Debug(string message)
        {
            if (Checkpoint.IsHidden(Checkpoint.GetCallerMethod().DeclaringType))
            {
                return;
            }

            MessageBox.Show(message, "Debug");
        }

        /// <summary>
        /// Combines the above ObjectValue method into the Debug function to format the display a bit
        /// </summary>
        public static void Debug(string message, object instance)
        {
            if (Checkpoint.IsHidden(Checkpoint.GetCallerMethod().DeclaringType))
            {
                return;
            }

            StringBuilder instanceValue = new StringBuilder();
            instanceValue.AppendLine();

            instanceValue.Append("object");
            // instanceType is null only when instance is null, which the next branch handles
            // first.
            Type instanceType = instance?.GetType();
            if (instance == null)
            {
                instanceValue.AppendLine(" = null");
            }
            else if (instanceType.IsPrimitive
                    || instanceType == typeof(string))
            {
                instanceValue.AppendFormat(" = \"{0}\"", instance);
                instanceValue.AppendLine();
            }
            else
            {
                instanceValue.AppendLine(" = ");
                instanceValue.Append(Checkpoint.ObjectValue(Checkpoint.INDENT_SPACE, instanceType, instance));
            }

            MessageBox.Show(message + instanceValue.ToString(), "Object Dump");
        }

        public static bool Confirm(string message)
        {
            // Returns true when hidden, so code guarded by Confirm goes ahead without prompting.
            if (Checkpoint.IsHidden(Checkpoint.GetCallerMethod().DeclaringType))
            {
                return true;
            }

            return MessageBox.Show(message, "Confirm", MessageBoxButtons.YesNo).Equals(DialogResult.Yes);
        }
        #endregion
    }
}
