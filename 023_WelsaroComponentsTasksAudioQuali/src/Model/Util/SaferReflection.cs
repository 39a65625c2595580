/*
 * Properties and fields are looked up by name alone; methods are looked up by name, argument count
 * and argument types. The field and method forms throw by wrapping their Try forms, while the
 * property forms throw straight from the lookup.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Welsaro.Components.Tasks.AudioQuality.Model.Util
{
    /// <summary>
    /// Reaches members of an object known only at run time by name (public or not). The Get/Set/Call
    /// forms throw when the member is missing; the Try forms return false instead.
    /// </summary>
    public static class SaferReflection
    {
        /// <summary>
        /// Static members are never matched, because Static is left out of these flags.
        /// </summary>
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static object GetPropertyValue(object instance, string name)
        {
            return Property(instance, name).GetValue(instance, null);
        }

        public static void SetPropertyValue(object instance, string name, object value)
        {
            Property(instance, name).SetValue(instance, value, null);
        }

        public static object GetFieldValue(object instance, string name)
        {
            object value;
            // A null instance is reported with the type name "null" here, whereas the property
            // forms throw ArgumentNullException.
            if (!TryGetFieldValue(instance, name, out value))
                throw new MissingFieldException(instance == null ? "null" : instance.GetType().FullName, name);
            return value;
        }

        public static bool TryGetFieldValue(object instance, string name, out object value)
        {
            value = null;
            var field = instance == null ? null : instance.GetType().GetField(name, Flags);
            if (field == null)
                return false;
            value = field.GetValue(instance);
            return true;
        }

        public static object CallMethod(object instance, string name, params object[] args)
        {
            object result;
            if (!TryCallMethod(instance, name, args, out result))
                throw new MissingMethodException(instance == null ? "null" : instance.GetType().FullName, name);
            return result;
        }

        public static bool TryCallMethod(object instance, string name, object[] args, out object result)
        {
            result = null;
            if (instance == null)
                return false;
            // A null array counts as no arguments, so it matches parameterless methods.
            args = args ?? new object[0];
            // The first method in GetMethods order that fits is used. It must have the same name
            // and parameter count, and each argument must be an instance of its parameter type; a
            // null argument fits only a parameter whose type is not a value type. For M(int,
            // string), the arguments (1, null) fit and ("a", null) do not.
            var method = instance.GetType().GetMethods(Flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            if (method == null)
                return false;
            // A void method leaves result null. An exception thrown inside the method comes out
            // wrapped in TargetInvocationException.
            result = method.Invoke(instance, args);
            return true;
        }

        private static PropertyInfo Property(object instance, string name)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            var property = instance.GetType().GetProperty(name, Flags);
            if (property == null)
                throw new MissingMemberException(instance.GetType().FullName, name);
            return property;
        }
    }
}
