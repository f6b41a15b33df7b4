using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Reflection calls of the level editor; GetCustomAttribute and GetPropertiesWithAttribute look
/// attributes up with inheritance.
/// </summary>
public static class ReflectionHelper
{
    public static Assembly GetAssembly(Type type)
    {
        return type.Assembly;
    }

    public static T GetCustomAttribute<T>(object target) where T : Attribute
    {
        return (T)Attribute.GetCustomAttribute(target.GetType(), typeof(T), true);
    }

    public static T GetCustomAttribute<T>(MemberInfo member) where T : Attribute
    {
        return (T)Attribute.GetCustomAttribute(member, typeof(T), true);
    }

    public static object[] GetCustomAttributes(Type type, Type attributeType, bool inherit)
    {
        return type.GetCustomAttributes(attributeType, inherit);
    }

    public static MethodInfo GetMethod(Type type, string name, BindingFlags flags)
    {
        return type.GetMethod(name, flags);
    }

    /// <summary>
    /// Public instance properties of the target's type that carry T, in declaration order.
    /// </summary>
    public static IEnumerable<PropertyInfo> GetPropertiesWithAttribute<T>(object target) where T : Attribute
    {
        return target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(property => Attribute.IsDefined(property, typeof(T), true));
    }

    public static Type[] GetTypes(Assembly assembly)
    {
        return assembly.GetTypes();
    }
}
