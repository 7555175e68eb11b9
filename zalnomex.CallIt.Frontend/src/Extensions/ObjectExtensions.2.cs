namespace zalnomex.CallIt.Frontend.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Reflection;
    using System.Text.RegularExpressions;

    public static class ObjectExtensions
    {
        #region Fields

        /// <summary>
        /// The first group is greedy and only square brackets match, so "A(0)" is not seen as an
        /// indexer here, and "A[1][2]" yields the name "A[1]".
        /// </summary>
        private const string IsIndexer = @"(.*)\[(.*)\]";
        private static readonly char[] IndexClosers = { ']', ')' };
        private static readonly char[] IndexOpeners = { '[', '(' };
        private static readonly char Separator = '.';

        #endregion

        #region Methods

        /// <summary>
        /// Returns an index contained within []
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static object GetIndex(string source)
        {
            var iOpen = source.IndexOfAny(IndexOpeners);
            var iClose = source.IndexOfAny(IndexClosers, iOpen + 1);

            // Either opener may pair with either closer, so "[3)" is accepted. Empty brackets are
            // rejected. Only the first pair in the segment is read.
            if (iOpen < 0 || iClose < 0 || iClose == iOpen + 1)
                throw new ArgumentException($"{source} is not a valid indexer get format (i.e., [index]).");

            var indexer = source.Substring(iOpen + 1, iClose - iOpen - 1).Trim();
            var resultInt = default(int);

            // check if the index is a string containing double quotes
            if (indexer.Length == 0)
                throw new ArgumentException($"{source} is not a valid indexer get format (i.e., [index]).");

            // A quoted index is returned as a string without its quotes, so ["Key"] and ['Key']
            // both give "Key".
            if ((indexer[0] == '"' && indexer[indexer.Length - 1] == '"') ||
                (indexer[0] == '\'' && indexer[indexer.Length - 1] == '\''))
            {
                return indexer.Substring(1, indexer.Length - 2);
            }

            // Only text that starts with a digit and parses fully becomes an int. "-1" and "12a"
            // stay strings and will not index arrays or lists.
            if (char.IsDigit(indexer[0]))
            {
                var result = int.TryParse(indexer, NumberStyles.Integer, CultureInfo.InvariantCulture, out resultInt);
                if (result)
                    return resultInt;
                return indexer;
            }

            return indexer;
        }

        /// <summary>
        /// Returns the property name from the given <paramref name="source"/>. Removes the indexer notation from the property.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static string GetName(string source)
        {
            var iOpen = source.IndexOfAny(IndexOpeners);
            var iClose = source.IndexOfAny(IndexClosers, iOpen + 1);

            if (iOpen < 0 || iClose < 0 || iClose == iOpen + 1)
                throw new ArgumentException($"{source} is not a valid indexer get format (i.e., [index]).");


            string name = null;
            // A segment that begins with the opener has no name, and the caller then indexes the
            // object itself.
            if (iOpen != 0)
                name = source.Substring(0, iOpen);

            return name;
        }


        /// <summary>
        /// Returns the value at a specific index of the provided object.
        /// </summary>
        /// <param name="source">Object from which to retrieve the indexer value.</param>
        /// <param name="indexer">Index to lookup in the form of [index].</param>
        /// <returns></returns>
        private static object GetIndexer(object source, string indexer)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (string.IsNullOrEmpty(indexer))
                throw new ArgumentNullException(nameof(indexer));

            var closeOffset = indexer.IndexOfAny(IndexOpeners);
            var closeOffset2 = indexer.IndexOfAny(IndexClosers, closeOffset + 1);
            if (closeOffset < 0 || closeOffset2 < 0 || closeOffset2 == closeOffset + 1)
                throw new ArgumentException($"{indexer} is not a valid indexer get format (i.e., [index]).");

            var name = GetName(indexer);
            var index = GetIndex(indexer);

            object result;
            if (string.IsNullOrEmpty(name))
            {
                result = source;
            }
            else
            {
                result = GetPropertyValue(source, name);
            }                

            // A null collection yields null instead of throwing, which matches how GetValue treats
            // nulls in the chain.
            if (result == null)
                return null;

            // first, try arrays
            var array = result as Array;
            // Array.GetValue(int) works only on one-dimensional arrays.
            if (array != null && index is int)
            {
                return array.GetValue((int)index);
            }

            // if not, then try a type implementing IList
            var list = result as IList;
            if (list != null && index is int)
            {
                return list[(int)index];
            }

            // if not, then try a type that implements an "Item" property
            PropertyInfo indexerPi = null;
            // The Item property is matched on the exact runtime type of the index. An int index on
            // a string-keyed dictionary finds nothing and throws below.
            var setters = result.GetType().GetProperty("Item", BindingFlags.Public | BindingFlags.Instance, null, null, new[] { index.GetType() }, null);
            indexerPi = setters;

            if (indexerPi == null)
                throw new ArgumentException($"{indexer} is not valid on object type {result.GetType().Name}.");

            // get the value.
            var indexResult = indexerPi.GetValue(result, new[] { index });
            return indexResult;
        }

        /// <summary>
        /// Returns the PropertyInfo for the property with a <paramref name="propertyPath"/> path.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyPath"></param>
        /// <returns></returns>
        public static PropertyInfo GetProperty(this object source, string propertyPath)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            return source.GetType().GetPropertyByPath(propertyPath);
        }

        
        /// <summary>
        /// Returns the PropertyInfo for the property with a <paramref name="propertyPath"/> path.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="propertyPath"></param>
        /// <returns></returns>
        public static PropertyInfo GetPropertyByPath(this Type type, string propertyPath)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            // A quoted key containing a separator is split here as well, so keys with '.' cannot
            // be addressed.
            var parts = propertyPath.Split(Separator);
            var part = type;

            PropertyInfo info = null;
            var indexed = false;
            foreach (var part1 in parts)
            {
                if (indexed && part.IsArray) part = part.GetElementType();
                // Collection types are unwrapped only after an indexed segment, so a segment
                // that follows an indexed one is looked up on the element or value type. Only
                // these exact generic definitions are unwrapped, and derived collection types are
                // not.
                if (indexed && part.IsGenericType && part.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    part = part.GetGenericArguments()[1];
                if (indexed && part.IsGenericType && (part.GetGenericTypeDefinition() == typeof(IList<>) || part.GetGenericTypeDefinition() == typeof(List<>) || part.GetGenericTypeDefinition() == typeof(ICollection<>) || part.GetGenericTypeDefinition() == typeof(Collection<>)))
                    part = part.GetGenericArguments()[0];

                if (Regex.IsMatch(part1, IsIndexer))
                {
                    var match = Regex.Match(part1, IsIndexer);
                    // An indexed segment resolves to the collection property itself and not to its
                    // element.
                    info = part.GetProperty(match.Groups[1].Value);
                }
                else
                {
                    info = part.GetProperty(part1, BindingFlags.Instance | BindingFlags.Public);
                }

                // The message names the whole path and the root type, not the segment that failed.
                if (info == null)
                    throw new MissingMemberException(string.Format("{0} could not be found in {1}", propertyPath, type.Name));

                part = info.PropertyType;
                indexed = Regex.IsMatch(part1, IsIndexer);
            }

            return info;
        }


        /// <summary>
        /// Returns the value of the simple property with the specified <paramref name="propertyName"/> name.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static object GetPropertyValue(object source, string propertyName)
        {
            // A null source gives null so that callers can walk chains that contain nulls.
            if (source == null) return null;

            var pi = source.GetType().GetProperty(propertyName);
            if (pi == null)
                throw new MissingMemberException(string.Format("{0} could not be found in {1}", propertyName, source.GetType().Name));

            return pi.GetValue(source, null);
        }

        /// <summary>
        /// Returns the value of the (maybe complex) property with the specified <paramref name="propertyPath"/> path.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyPath"></param>
        /// <returns></returns>
        public static object GetValue(this object source, string propertyPath)
        {
            var parts = propertyPath.Split(Separator);

            object part = source;
            foreach (var part1 in parts)
            {
                // A null root or intermediate value ends the walk with null rather than throwing.
                if (part == null) return null;
                if (part1.IndexOfAny(IndexOpeners) == -1)
                {
                    try
                    {
                        part = GetPropertyValue(part, part1);
                    }
                    catch (MissingMemberException exception)
                    {
                        // The failure is reported against the whole path and the root type, with
                        // the original exception kept as the inner one.
                        throw new ArgumentException(string.Format("{0} could not be found in {1}", propertyPath, source.GetType().Name), exception);
                    }
                }
                else
                {
                    try
                    {
                        part = GetIndexer(part, part1);
                    }
                    catch (Exception exception)
                    {
                        throw new ArgumentException(string.Format("{0} could not be found in {1}", propertyPath, source.GetType().Name), exception);
                    }
                }
            }

            return part;
        }

        /// <summary>
        /// Checks if properties values of source object are equals with other object, including whem object is null
        /// </summary>
        /// <param name="source"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool IsEqualTo(this object source, object other)
        {
            if (source == null)
            {
                if (other == null)
                    return true;
            }

            // Exactly one side is null here, because both-null already returned true.
            if (source == null || other == null)
                return false;

            // Equality is whatever Equals on the source's type defines. With default reference
            // equality, two distinct objects with equal property values compare false.
            return source.Equals(other);
        }

        private static void SetIndexer(object source, string indexer, object value)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (string.IsNullOrEmpty(indexer))
                throw new ArgumentNullException(nameof(indexer));

            var iOpen = indexer.IndexOfAny(IndexOpeners);
            var iClose = indexer.IndexOfAny(IndexClosers, iOpen + 1);
            if (iOpen < 0 || iClose < 0 || iClose == iOpen + 1)
                throw new ArgumentException($"{indexer} is not a valid indexer get format (i.e., [index]).");

            var name = GetName(indexer);
            var index = GetIndex(indexer);

            object result;
            if (string.IsNullOrEmpty(name))
            {
                result = source;
            }
            else
            {
                result = GetPropertyValue(source, name);
            }

            // Setting into a null collection is skipped without error.
            if (result == null)
                return;

            // first, try arrays
            var array = result as Array;
            if (array != null && index is int)
            {
                // The value must be assignable to the array's element type, or SetValue throws.
                array.SetValue(value, (int)index);
                return;
            }

            // if not, then try a type implementing IList
            var list = result as IList;
            if (list != null && index is int)
            {
                list[(int)index] = value;
                return;
            }

            // if not, then try a type that implements an "Item" property
            PropertyInfo indexerPi = null;
            var methods = result.GetType().GetProperty("Item", BindingFlags.Public | BindingFlags.Instance, null, null, new[] { index.GetType() }, null);
            indexerPi = methods;

            if (indexerPi == null)
                throw new ArgumentException($"{indexer} is not valid on object type {result.GetType().Name}.");

            // set the value.
            indexerPi.SetValue(result, value, new[] { index });

            return;
        }

        /// <summary>
        /// Sets the property with an <paramref name="propertyName"/> name on a specific <paramref name="source"/> object to a specified <paramref name="value"/>.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        private static void SetPropertyValue(object source, string propertyName, object value)
        {
            // A null target is ignored here, unlike SetIndexer, which throws for a null source.
            if (source == null) return;

            var pi = source.GetType().GetProperty(propertyName);
            if (pi == null)
                throw new MissingMemberException(string.Format("{0} could not be found in {1}", propertyName, source.GetType().Name));

            pi.SetValue(source, value, null);
        }

        /// <summary>
        /// Sets the property with an <paramref name="propertyPath"/> path on a specific <paramref name="source"/> object to a specified <paramref name="value"/>.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyPath"></param>
        /// <param name="value"></param>
        public static void SetValue(this object source, string propertyPath, object value)
        {
            // Without a separator the path applies directly to source, with no intermediate
            // lookup.
            if (propertyPath.IndexOf(Separator) == -1)
            {
                if (propertyPath.IndexOfAny(IndexOpeners) == -1)
                {
                    SetPropertyValue(source, propertyPath, value);
                }
                else
                {
                    SetIndexer(source, propertyPath, value);
                }
                return;
            }
            var parentPath = propertyPath.Substring(0, propertyPath.LastIndexOf(Separator));
            // Splits at the last separator, so "A.B.C" gives a parent path of "A.B" (length 3) and
            // a child of "C" (Substring(4, 1)). Only the final segment is assigned, on the object
            // the parent path resolves to.
            var childPath = propertyPath.Substring(parentPath.Length + 1, propertyPath.Length - parentPath.Length - 1);
            // A null anywhere along the parent path makes newsource null. A plain child is then
            // skipped silently, while an indexed child throws ArgumentNullException.
            var newsource = source.GetValue(parentPath);
            if (childPath.IndexOfAny(IndexOpeners) == -1)
            {
                SetPropertyValue(newsource, childPath, value);
            }
            else
            {
                SetIndexer(newsource, childPath, value);
            }
        }

        #endregion
    }
}
