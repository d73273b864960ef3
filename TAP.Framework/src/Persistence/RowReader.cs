using System;
using System.Data;
using System.Linq;
using TAP.Utility;

namespace TAP.Persistence
{
    /// <summary>
    /// Turns a data row into a T: a simple T from the first column, any other T by filling its
    /// writable properties from the columns of the same name, case aside.
    /// </summary>
    internal static class RowReader
    {
        public static Func<IDataRecord, T> For<T>(IDataRecord record)
        {
            var type = typeof(T);
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal) || underlying == typeof(DateTime) || underlying == typeof(Guid))
            {
                return r => Cast.To<T>(r.GetValue(0));
            }
            var columns = Enumerable.Range(0, record.FieldCount)
                .Select(i => new { Index = i, Property = type.GetProperty(record.GetName(i), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase) })
                .Where(c => c.Property != null && c.Property.CanWrite)
                .ToList();
            return r =>
            {
                var item = Activator.CreateInstance<T>();
                foreach (var column in columns)
                {
                    var value = r.GetValue(column.Index);
                    column.Property.SetValue(item, Cast.To(value, column.Property.PropertyType), null);
                }
                return item;
            };
        }
    }
}
