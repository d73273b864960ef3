using System;
using System.ComponentModel;
using System.Globalization;

namespace TAP.Utility
{
    /// <summary>
    /// Conversions between simple types.
    /// </summary>
    public static class Cast
    {
        /// <summary>The value converted to T; the default when it is null or does not convert.</summary>
        public static T To<T>(object value, T defaultValue)
        {
            try
            {
                return value == null || value is DBNull ? defaultValue : (T)To(value, typeof(T));
            }
            catch (System.Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is NotSupportedException || e is ArgumentException)
            {
                return defaultValue;
            }
        }

        /// <summary>The value converted to T; a value that does not convert throws.</summary>
        public static T To<T>(object value)
        {
            return value == null || value is DBNull ? default(T) : (T)To(value, typeof(T));
        }

        /// <summary>The value converted to the type; null and DBNull give the type's default.</summary>
        public static object To(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(target).ConvertFrom(null, CultureInfo.InvariantCulture, value);
        }
    }

    public static class CastExtensions
    {
        /// <summary>The text converted to T; a text that does not convert throws.</summary>
        public static T To<T>(this string value)
        {
            return Cast.To<T>(value);
        }

        /// <summary>The text converted to T, or the default when it does not convert.</summary>
        public static T To<T>(this string value, T defaultValue)
        {
            return Cast.To(value, defaultValue);
        }
    }
}
