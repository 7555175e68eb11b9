// Stands in for Telerik Reporting's ObjectDataSource: calls the DataMember method of its DataSource type with the report parameters bound by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Telerik.Reporting
{
    public class ObjectDataSourceParameter
    {
        public ObjectDataSourceParameter(string name, Type type, object value) { Name = name; Type = type; Value = value; }
        public string Name { get; set; }
        public Type Type { get; set; }
        /// <summary>A literal, or an expression "=Parameters.NAME.Value" read from the report parameter NAME.</summary>
        public object Value { get; set; }
    }

    public class ObjectDataSource
    {
        private const string ParameterPrefix = "=Parameters.";

        public string Name { get; set; }
        /// <summary>An object, a Type, or an assembly-qualified type name.</summary>
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public List<ObjectDataSourceParameter> Parameters { get; } = new List<ObjectDataSourceParameter>();

        /// <summary>Returns the rows of the data member, its parameters taken from the given report parameter values.</summary>
        public IList<object> GetData(IDictionary<string, object> reportParameters)
        {
            var values = new Dictionary<string, ObjectDataSourceParameter>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in Parameters)
                values[p.Name] = p;

            object source = DataSource;
            if (source is string typeName)
                source = Type.GetType(typeName, true);
            Type type = source as Type ?? source?.GetType();
            if (type == null)
                return new List<object>();
            object target = source is Type ? null : source;

            if (string.IsNullOrEmpty(DataMember))
                return ToRows(target ?? Activator.CreateInstance(type));

            var property = type.GetProperty(DataMember);
            if (property != null)
                return ToRows(property.GetValue(Instance(property.GetGetMethod(), type, ref target)));

            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == DataMember && m.GetParameters().All(a => values.ContainsKey(a.Name) || a.IsOptional))
                .OrderByDescending(m => m.GetParameters().Length)
                .FirstOrDefault();
            if (method == null)
                throw new MissingMethodException(type.FullName, DataMember);

            var args = method.GetParameters()
                .Select(a => values.TryGetValue(a.Name, out var p) ? Convert(Evaluate(p.Value, reportParameters), a.ParameterType) : a.DefaultValue)
                .ToArray();
            return ToRows(method.Invoke(Instance(method, type, ref target), args));
        }

        internal static IList<object> ReadRows(object dataSource, IDictionary<string, object> reportParameters)
        {
            if (dataSource is ObjectDataSource ods)
                return ods.GetData(reportParameters);
            return ToRows(dataSource);
        }

        private static object Instance(MethodInfo method, Type type, ref object target)
        {
            if (method.IsStatic)
                return null;
            return target ?? (target = Activator.CreateInstance(type));
        }

        private static object Evaluate(object value, IDictionary<string, object> reportParameters)
        {
            var text = value as string;
            if (text == null || !text.StartsWith(ParameterPrefix, StringComparison.OrdinalIgnoreCase))
                return value;
            var name = text.Substring(ParameterPrefix.Length);
            var dot = name.IndexOf('.');
            if (dot >= 0)
                name = name.Substring(0, dot);
            return reportParameters != null && reportParameters.TryGetValue(name, out var result) ? result : null;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || (value is string s && s.Length == 0 && type != typeof(string)))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsArray && value is IEnumerable items && !(value is string))
            {
                var element = type.GetElementType();
                var list = items.Cast<object>().Select(i => Convert(i, element)).ToList();
                var array = Array.CreateInstance(element, list.Count);
                for (int i = 0; i < list.Count; i++)
                    array.SetValue(list[i], i);
                return array;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return Enum.Parse(target, value.ToString(), true);
            return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        private static IList<object> ToRows(object data)
        {
            if (data == null)
                return new List<object>();
            if (data is IListSource listSource)
                data = listSource.GetList();
            if (data is IEnumerable items && !(data is string))
                return items.Cast<object>().ToList();
            return new List<object> { data };
        }
    }
}
