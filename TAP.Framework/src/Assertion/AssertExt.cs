using System;
using System.Collections.Generic;

namespace TAP.Assertion
{
    /// <summary>
    /// Checks on a value that throw InvalidOperationException with the formatted message when
    /// they fail, and otherwise give the value back.
    /// </summary>
    public static class AssertExt
    {
        public static T ShouldNotDefault<T>(this T value, string format, params object[] args)
        {
            return value.ShouldNotBe(v => EqualityComparer<T>.Default.Equals(v, default(T)), format, args);
        }

        public static T ShouldBe<T>(this T value, Func<T, bool> predicate, string format, params object[] args)
        {
            if (!predicate(value))
            {
                throw new InvalidOperationException(args.Length == 0 ? format : string.Format(format, args));
            }
            return value;
        }

        public static T ShouldNotBe<T>(this T value, Func<T, bool> predicate, string format, params object[] args)
        {
            return value.ShouldBe(v => !predicate(v), format, args);
        }
    }
}
