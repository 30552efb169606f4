// The inspector's part of a scene load: sets a component's serialized fields, private ones included.
using System;
using System.Reflection;

public static class Inspector
{
    /// <summary>
    /// Static is left out, so only instance fields match.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Set<T>(T target, string field, object value)
    {
        FindField(target.GetType(), field).SetValue(target, value);
        return target;
    }

    public static T Get<T>(object target, string field)
    {
        return (T)FindField(target.GetType(), field).GetValue(target);
    }

    /// <summary>
    /// Climbs from the runtime type through its base classes, since GetField on a subclass does not
    /// return a base class's private field; the nearest declaration wins, and a field found in no
    /// class throws MissingFieldException naming the starting type.
    /// </summary>
    static FieldInfo FindField(Type type, string field)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Flags | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, field);
    }
}
