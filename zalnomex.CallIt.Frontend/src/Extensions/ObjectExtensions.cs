/*
 * Reads and writes values on an object graph through dotted property paths such as
 * Family["Father"].ID, using reflection at runtime. GetValue splits the path on '.' and resolves
 * each plain segment with GetPropertyImp and each bracketed segment with GetIndexed. GetIndexed
 * parses the bracket into an int or string key with GetPropertyName and GetPropertyIndex. SetValue
 * resolves everything before the last '.' through GetValue, then writes the final segment with
 * SetPropertyValue or SetIndexed. GetPropertyByPath walks the same syntax over declared types
 * instead of instances and returns PropertyInfo metadata. Only read-only parsing tokens are kept,
 * so calls have no required order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// Offers convenient methods to access nested properties for an object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs action on item and hands back that same item, so setup can be chained inline; a
        /// null action throws when invoked.
        /// </summary>
        public static T Apply<T>(this T item, Action<T> action)
        {
            action(item);
            return item;
        }

        /// <summary>
        /// Greedy pattern: group 1 captures everything before the last '[' that has a ']' after it,
        /// so Items[2] yields Items. GetPropertyByPath uses it both to name the property and to
        /// mark a segment as indexed.
        /// </summary>
        private const string indexSetExp = @"(.*)\[(.*)\]";
        private static readonly char[] startToken = new[] { '[' };
        private static readonly char[] endToken = new[] { ']' };
        private static readonly char pathDelim = '.';

        /// <summary>
        /// Gets the particular property and index from a indexed property expression for a 
        /// collection types object.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private static object GetPropertyIndex(string property)
        {
            // Only the first '[' and the first ']' after it are read, so in a[0][1] the key is 0
            // and the second pair is not used.
            int begin = property.IndexOfAny(startToken);
            int end = property.IndexOfAny(endToken, begin + 1);

            // Rejects a segment with no brackets and an empty pair such as Items[].
            if (begin < 0 || end < 0 || end == begin + 1)
            {
                throw new ArgumentException(string.Format("{0} is not a valid index expression.", property));
            }
            string index = property.Substring(begin + 1, end - begin - 1).Trim();
            // Brackets holding only spaces, like [  ], pass the check above but trim to nothing.
            if (index.Length == 0)
            {
                throw new ArgumentException(string.Format("{0} is not a valid index expression.", property));
            }
            // A key wrapped in matching single or double quotes is a string key with the quotes
            // removed: [ 'Father' ] trims to 'Father' and returns Father.
            if ((index[0] == '\'' && index[index.Length - 1] == '\'') || (index[0] == '\"' && index[index.Length - 1] == '\"'))
            {
                return index.Substring(1, index.Length - 2);
            }
            // Only a leading digit triggers numeric parsing, so [-1] stays the string "-1".
            if (char.IsDigit(index[0]))
            {
                Int32 result;

                if (Int32.TryParse(index, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result))
                {
                    return result;
                }
                // Digit-led text that is not a valid Int32, such as 12ab or the overflowing
                // 99999999999, falls back to the raw string.
                return index;
            }
            // Unquoted non-numeric text, e.g. [Key], is also returned as a string key.
            return index;
        }

        /// <summary>
        /// Gets the actual property name from the indexed property expression.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private static String GetPropertyName(String property)
        {
            string prop = null;
            int begin = property.IndexOfAny(startToken);
            int end = property.IndexOfAny(endToken, begin + 1);

            if (begin < 0 || end < 0 || end == begin + 1)
            {
                throw new ArgumentException(string.Format("{0} is not a valid index expression.", property));
            }
            // A bracket at position 0, as in [0], means the segment indexes the current object
            // itself; this is signalled by returning null.
            if (begin != 0)
            {
                prop = property.Substring(0, begin);
            }
            return prop;
        }

        /// <summary>
        /// Gets value of an indexed property for a collection type object.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private static object GetIndexed(object source, string property)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }
            int begin = property.IndexOfAny(startToken);
            int end = property.IndexOfAny(endToken, begin + 1);

            if (begin < 0 || end < 0 || end == begin + 1)
            {
                throw new ArgumentException(string.Format("{0} is not a valid index expression.", property));
            }
            // Name and key are parsed separately, and the key's type (int or string) decides which
            // lookup below applies.
            String prop = GetPropertyName(property);
            object index = GetPropertyIndex(property);
            object returnValue = null;
            // With no name, the current object is itself the collection, e.g. [0] applied to a
            // list.
            if (!string.IsNullOrEmpty(prop))
            {
                returnValue = GetPropertyImp(source, prop);
            }
            else
            {
                returnValue = source;
            }
            // A null collection yields null rather than an error, which matches how GetValue stops
            // on null.
            if (returnValue == null)
            {
                return null;
            }
            else if (returnValue is Array && index is int)
            {
                // Arrays and IList are used only with int keys; a string key on them drops to the
                // indexer lookup below.
                return ((Array)returnValue).GetValue((int)index);
            }
            else if (returnValue is IList && index is int)
            {
                return ((IList)returnValue)[(int)index];
            }
            else
            {
                Type returnType = returnValue.GetType();
                // Finds a public instance indexer whose single parameter type is exactly the key's
                // runtime type, Int32 or String. A Dictionary<string,T> matches a string key, but
                // a Dictionary<long,T> does not, because keys parse only as int.
                PropertyInfo pinfo = returnType.GetProperty("Item", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, null, new Type[] { index.GetType() }, null);

                if (pinfo == null)
                {
                    throw new ArgumentException(string.Format("The type {0} doesn't offer any index based operation.", returnValue.GetType().Name));
                }
                // Errors raised inside the indexer, such as a missing dictionary key, arrive
                // wrapped by reflection.
                return pinfo.GetValue(returnValue, new object[] { index });
            }
        }

        /// <summary>
        /// Gets the PropertyInfo for an instance object.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyPath"></param>
        /// <returns></returns>
        public static PropertyInfo GetProperty(this object source, string propertyPath)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // Uses the runtime type of source, so properties declared only on a subclass are
            // found.
            return GetPropertyByPath(source.GetType(), propertyPath);
        }

        /// <summary>
        /// Gets the PropertyInfo for a specified property path on a specified type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="propertyPath"></param>
        /// <returns></returns>
        public static PropertyInfo GetPropertyByPath(this Type type, string propertyPath)
        {
            if (type == null)
            {
                throw new ArgumentNullException("propertyPath");
            }
            string currentPath = propertyPath;
            string[] parts = currentPath.Split(pathDelim);
            Type currentType = type;
            PropertyInfo prop = null;
            // indexed records whether the previous segment had brackets; if so, currentType is
            // still the collection type and is narrowed to its element before this segment is
            // looked up.
            bool indexed = false;

            foreach (string part in parts)
            {
                // Arrays narrow to their element type.
                if (indexed && currentType.IsArray)
                {
                    currentType = currentType.GetElementType();
                }
                if (indexed && currentType.IsGenericType)
                {
                    // Only the exact Dictionary<,> definition narrows, to its value type; other
                    // map types stay as they are.
                    if (currentType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    {
                        currentType = currentType.GetGenericArguments()[1];
                    }
                }
                if (indexed && currentType.IsGenericType)
                {
                    // Only these four list shapes narrow to their element type. An IEnumerable<T>
                    // property, for example, is left unchanged, so the next segment is searched on
                    // the collection type.
                    if (currentType.GetGenericTypeDefinition() == typeof(IList<>) || currentType.GetGenericTypeDefinition() == typeof(List<>) ||
                        currentType.GetGenericTypeDefinition() == typeof(ICollection<>) || currentType.GetGenericTypeDefinition() == typeof(Collection<>))
                    {
                        currentType = currentType.GetGenericArguments()[0];
                    }
                }

                if (Regex.IsMatch(part, indexSetExp))
                {
                    Match match = Regex.Match(part, indexSetExp);
                    // For an indexed segment only the text before the brackets names the property;
                    // the key itself is never inspected here.
                    prop = currentType.GetProperty(match.Groups[1].Value);
                }
                else
                {
                    prop = currentType.GetProperty(part, BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance);
                }
                if (prop == null)
                {
                    // The message reports the whole path and the starting type, not the segment
                    // that failed.
                    throw new MissingMemberException(string.Format("Cannot find the property {0} on the type {1}.", propertyPath, type.Name));
                }
                // A trailing indexed segment like Orders[0] returns the PropertyInfo for Orders,
                // because narrowing happens only at the start of the next iteration. Traced:
                // Orders[0].Total on a List<Order> property finds Orders, then List<Order> narrows
                // to Order, then Total is found.
                currentType = prop.PropertyType;
                indexed = Regex.IsMatch(part, indexSetExp);
            }
            return prop;
        }

        /// <summary>
        /// Reads one plain property by name on the runtime type of source, returning null for a
        /// null source. GetProperty without flags matches public properties case-sensitively; if
        /// none matches, MissingMemberException is thrown.
        /// </summary>
        private static object GetPropertyImp(object source, string propertyPath)
        {
            if (source == null)
            {
                return null;
            }
            PropertyInfo property = source.GetType().GetProperty(propertyPath);

            if (property == null)
            {
                throw new MissingMemberException(string.Format("Cannot find the property {0} on the type {1}.", propertyPath, source.GetType().Name));
            }
            return property.GetValue(source, null);
        }

        /// <summary>
        /// Gets value of an object's property with the given property path.
        /// For example, SomePerson.GetValue("Family[\"Father\"].ID"); 
        /// </summary>
        /// <param name="source">the object</param>
        /// <param name="propertyPath">the property path</param>
        /// <returns>the value of the property</returns>
        public static object GetValue(this object source, string propertyPath)
        {
            string currentPath = propertyPath;
            // Splitting on '.' ignores brackets, so a key containing a dot, like ["a.b"], is cut
            // in two.
            string[] parts = currentPath.Split(pathDelim);
            object currentProperty = source;
            string part;

            for (int i = 0; i < parts.Length; ++i)
            {
                part = parts[i];
                // Any null along the way ends the walk with null, so a null source or a null
                // intermediate value never throws.
                if (currentProperty == null)
                {
                    return null;
                }

                if (part.IndexOfAny(startToken) == -1)
                {
                    try
                    {
                        currentProperty = GetPropertyImp(currentProperty, part);
                    }
                    catch (MissingMemberException e)
                    {
                        // Rewraps the error with the full path and the root type name; the inner
                        // exception keeps the detail of the failing segment.
                        throw new MissingMemberException(string.Format("Missing member {0} on the type {1}.", propertyPath, source.GetType().Name), e);
                    }
                }
                else
                {
                    try
                    {
                        currentProperty = GetIndexed(currentProperty, part);
                    }
                    catch (Exception e)
                    {
                        // Every failure from an indexed step, including an out-of-range index or a
                        // missing key, is reported as MissingMemberException.
                        throw new MissingMemberException(string.Format("Missing member {0} on the type {1}.", propertyPath, source.GetType().Name), e);
                    }
                }
            }
            return currentProperty;
        }

        /// <summary>
        /// Verify if the value equals to other or not.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool IsEqualTo(this object source, object other)
        {
            // Two nulls count as equal and one null as unequal. Otherwise the virtual Equals of
            // source decides, so a boxed int 1 and a boxed long 1 are not equal.
            if (source == null)
            {
                if (other == null)
                {
                    return true;
                }
                return false;
            }
            else if (other == null)
            {
                return false;
            }
            return source.Equals(other);
        }

        /// <summary>
        /// Writes where GetIndexed reads and parses the segment the same way. It throws
        /// ArgumentNullException on a null target, but if the named collection property is null, it
        /// skips the write.
        /// </summary>
        private static void SetIndexed(object discoverySource, string property, object newValue)
        {
            if (discoverySource == null)
            {
                throw new ArgumentNullException("source");
            }
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            int begin = property.IndexOfAny(startToken);
            int end = property.IndexOfAny(endToken, begin + 1);

            if (begin < 0 || end < 0 || end == begin + 1)
            {
                throw new ArgumentException(string.Format("{0} is not a valid index expression.", property));
            }
            String prop = GetPropertyName(property);
            object index = GetPropertyIndex(property);
            object returnValue = null;
            if (!string.IsNullOrEmpty(prop))
            {
                returnValue = GetPropertyImp(discoverySource, prop);
            }
            else
            {
                returnValue = discoverySource;
            }
            // Array and IList writes replace an existing slot and never grow the collection, so
            // the index must already be in range.
            if (returnValue == null)
            {
                return;
            }
            else if (returnValue is Array && index is int)
            {
                ((Array)returnValue).SetValue(newValue, (int)index);
                return;
            }
            else if (returnValue is IList && index is int)
            {
                ((IList)returnValue)[(int)index] = newValue;
            }
            else
            {
                Type returnType = returnValue.GetType();
                PropertyInfo pinfo = returnType.GetProperty("Item", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, null, new Type[] { index.GetType() }, null);

                if (pinfo == null)
                {
                    throw new ArgumentException(string.Format("The type {0} doesn't offer any index based operation.", returnValue.GetType().Name));
                }
                // For a Dictionary, the indexer setter adds the key if it is absent or replaces
                // its value.
                pinfo.SetValue(returnValue, newValue, new object[] { index });
            }
        }

        /// <summary>
        /// Writes one plain property on the runtime type of source; a null source is ignored, while
        /// a missing property throws. The value is passed through without conversion, so it must
        /// already be assignable to the property type.
        /// </summary>
        private static void SetPropertyValue(object source, string propertyPath, object value)
        {
            if (source == null)
            {
                return;
            }
            PropertyInfo property = source.GetType().GetProperty(propertyPath);

            if (property == null)
            {
                throw new MissingMemberException(string.Format("Cannot find the property {0} on the type {1}.", propertyPath, source.GetType().Name));
            }

            property.SetValue(source, value, null);
        }

        /// <summary>
        /// Sets the value of the property path to a new value.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyPath"></param>
        /// <param name="value"></param>
        public static void SetValue(this object source, string propertyPath, object value)
        {
            // A path with no dot is applied directly to source.
            if (propertyPath.LastIndexOf(pathDelim) == -1)
            {
                if (propertyPath.IndexOfAny(startToken) == -1)
                {
                    SetPropertyValue(source, propertyPath, value);
                }
                else
                {
                    SetIndexed(source, propertyPath, value);
                }
            }
            else
            {
                // Otherwise the path splits at the last dot: Family["Father"].ID gives the parent
                // path Family["Father"], read through GetValue, and the last segment ID, which is
                // written on that parent.
                string parentPath = propertyPath.Substring(0, propertyPath.LastIndexOf(pathDelim));
                string last = propertyPath.Substring(parentPath.Length + 1, propertyPath.Length - parentPath.Length - 1);
                // If the parent resolves to null, a plain last segment is skipped silently, but an
                // indexed one throws ArgumentNullException from SetIndexed.
                object parentObj = GetValue(source, parentPath);
                if (last.IndexOfAny(startToken) == -1)
                {
                    SetPropertyValue(parentObj, last, value);
                }
                else
                {
                    SetIndexed(parentObj, last, value);
                }
            }
        }
    }
}
