/*
 * Copies objects by property name or field by field, and fills objects from name and value data.
 * Copy<TFrom, TTo> and FillValue both walk the public, writable, non-indexed properties that
 * WritableProperties yields, and pass values to Cast.To where the types differ. Convert builds a
 * new T and hands it to FillValue. DeepClone recurses through fields of every type in the
 * hierarchy. Its reference-keyed map means a shared or cyclic reference comes out shared or cyclic
 * in the copy. ForEach runs an action over a list taken from the sequence before the first call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace TAP.Utility
{
    /// <summary>
    /// Copying and filling objects by property name.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// A new TTo with each property that TFrom has under the same name, converted where the
        /// types differ; the ignored names are left out.
        /// </summary>
        public static TTo Copy<TFrom, TTo>(this TFrom from, params string[] ignore) where TTo : new()
        {
            var to = new TTo();
            // Names in ignore are matched exactly and case-sensitively by Contains. Any target
            // property not set below keeps the value TTo's constructor gave it.
            foreach (var target in WritableProperties(typeof(TTo)).Where(p => !ignore.Contains(p.Name)))
            {
                var source = typeof(TFrom).GetProperty(target.Name, BindingFlags.Public | BindingFlags.Instance);
                // A target with no public, readable, non-indexed source property of the same name
                // is skipped.
                if (source == null || !source.CanRead || source.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                var value = source.GetValue(from, null);
                // Null values, and values the target type can hold as they are (an int into an int
                // or object property), are set without conversion.
                if (value == null || target.PropertyType.IsInstanceOfType(value))
                {
                    target.SetValue(to, value, null);
                }
                else if (value is IConvertible)
                {
                    // An int 5 going into a string property goes through Cast.To. A mismatched
                    // value that is not IConvertible leaves the target unset.
                    target.SetValue(to, Cast.To(value, target.PropertyType), null);
                }
            }
            return to;
        }

        /// <summary>A shallow copy: a new object of the same type with the same field values.</summary>
        public static T Copy<T>(this T from) where T : class
        {
            // MemberwiseClone is protected, so it is reached through reflection. Fields are copied
            // and referenced objects stay shared.
            return (T)MemberwiseCloneMethod.Invoke(from, null);
        }

        /// <summary>A copy that shares no object with the original, strings aside.</summary>
        public static T DeepClone<T>(this T from)
        {
            // Keys compare by identity, so two distinct objects that are Equal still get separate
            // copies.
            return (T)DeepClone(from, new Dictionary<object, object>(ReferenceComparer.Instance));
        }

        /// <summary>
        /// Sets each property whose name is a key of the data to the key's value, converted to
        /// the property's type; an empty value sets a nullable property to null.
        /// </summary>
        public static T FillValue<T>(this T obj, NameValueCollection data)
        {
            foreach (var property in WritableProperties(obj.GetType()))
            {
                // The key check is exact and case-sensitive, so a key "typename" does not fill
                // TypeName.
                if (!data.AllKeys.Contains(property.Name))
                {
                    continue;
                }
                var value = data[property.Name];
                // An empty or null value for a non-string property hands null to Cast.To, so an
                // int? gets null. A string property keeps the empty string itself.
                var empty = string.IsNullOrEmpty(value) && property.PropertyType != typeof(string);
                property.SetValue(obj, empty ? Cast.To(null, property.PropertyType) : Cast.To(value, property.PropertyType), null);
            }
            return obj;
        }

        /// <summary>A new T filled from the data.</summary>
        public static T Convert<T>(this NameValueCollection data) where T : new()
        {
            return new T().FillValue(data);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Enumerating a snapshot lets the action change the source collection without breaking
            // the loop.
            foreach (var item in source.ToList())
            {
                action(item);
            }
        }

        /// <summary>
        /// Looked up once and reused by every shallow Copy.
        /// </summary>
        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static IEnumerable<PropertyInfo> WritableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0);
        }

        private static object DeepClone(object from, IDictionary<object, object> copies)
        {
            // Strings, primitives, enums and Type objects are returned as they are, not copied.
            if (from == null || from is string || from.GetType().IsPrimitive || from.GetType().IsEnum || from is Type)
            {
                return from;
            }
            object copy;
            // An object met before gets its first copy back, which keeps shared references shared
            // and ends cycles.
            if (copies.TryGetValue(from, out copy))
            {
                return copy;
            }
            var array = from as Array;
            if (array != null)
            {
                var arrayCopy = (Array)array.Clone();
                // The copy is registered before its elements are cloned, so an element pointing
                // back at the array resolves to arrayCopy.
                copies[from] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(DeepClone(array.GetValue(i), copies), i);
                }
                return arrayCopy;
            }
            // The instance is made without running any constructor and registered before its
            // fields are filled, for the same cycle reason.
            copy = FormatterServices.GetUninitializedObject(from.GetType());
            copies[from] = copy;
            // DeclaredOnly returns each type's own fields, so climbing BaseType is what brings in
            // private fields of base classes.
            for (var type = from.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, DeepClone(field.GetValue(from), copies));
                }
            }
            return copy;
        }

        /// <summary>
        /// Uses identity equality and the runtime identity hash, ignoring any Equals or GetHashCode
        /// the objects override.
        /// </summary>
        private class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
