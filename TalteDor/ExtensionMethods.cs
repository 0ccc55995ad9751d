/*
 * Snapshots an object's public settings into nested dictionaries, writes them back with an
 * optional log of changed values, and deep-copies object graphs by reflection. BackupClass and
 * RestoreClass work as a pair: the backup's nested dictionaries mirror nested objects. Restore
 * walks those dictionaries into the live objects' current property values rather than replacing
 * the objects. DeepClone tracks the copies it has already made, so shared references and cycles
 * map to one clone each. Members whose names start with "Owner" are skipped by both backup and
 * clone.
 */
namespace TalteDor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    public static class ExtensionMethods
    {
        public static Dictionary<string, object> BackupClass<T>(this T original, params object[] args)
        {
            var type = original.GetType();
            var properties = new Dictionary<string, object>();
            foreach (var property in type.GetProperties(
                BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public instance properties with both a getter and a setter are kept, and
                // properties of array or generic type are left out entirely.
                if (property.CanRead && property.CanWrite && !property.Name.StartsWith("Owner"))
                {
                    var t = property.PropertyType;
                    if (!t.IsArray && !t.IsGenericType)
                    {
                        var val = property.GetValue(original, null);
                        // Nested reference objects become nested dictionaries, except strings, boxed
                        // values and the OneDimensional/TwoDimensional types, which are stored as
                        // the reference itself.
                        if (val != null && !(val is ValueType) && !(val is string) && (! t.Name.StartsWith("OneDimensional")) && ! t.Name.StartsWith("TwoDimensional"))
                            val = BackupClass(val, new Dictionary<string, object>());
                        properties[property.Name] = val;
                    }
                }
            }

            return properties;
        }

        public static void RestoreClass<T>(this T original, Dictionary<string, object> properties, StreamWriter writer, string objName)
        {
            if (writer != null)
            {
                var sb = new StringBuilder();
                // Each restore logged to a writer starts with a blank line and an "@@" header
                // naming the object, followed by any changes found.
                sb.AppendLine().Append("@@ " + objName).AppendLine();
                RestoreClass(original, properties, sb);
                writer.Write(sb.ToString());
            }
            else
                RestoreClass(original, properties, null);
        }

        public static void RestoreClass<T>(this T original, Dictionary<string, object> properties, StringBuilder diffs)
        {
            var type = original.GetType();
            var tabulate = diffs != null;

            // Location entries are not restored for objects with this type name.
            var skipLocations = type.Name == "SGraphTableAnnotationItems";

            foreach (var property in properties)
            {
                if (skipLocations && property.Key == "Location")
                    continue;
                var p = type.GetProperty(property.Key);
                // Each key must name a public property on the live object's type. In the nested
                // case, the method recurses into that property's current value.
                var val = p.GetValue(original, null);
                var dict = property.Value as Dictionary<string, object>;
                if (dict != null)
                {
                    if (tabulate)
                    {
                        diffs.Append("@ ").Append(property.Key).AppendLine();
                    }
                    RestoreClass(val, dict, diffs);
                }
                else
                {
                    // A null live value counts as changed only when the stored value is non-null;
                    // otherwise Equals decides. Unchanged properties are neither set nor logged.
                    var changed = false;
                    if (val == null)
                    { if (property.Value != null) changed = true; }
                    else if (!val.Equals(property.Value))
                        changed = true;

                    if (changed)
                    {
                        p.SetValue(original, property.Value, null);
                        if (tabulate)
                        {
                            diffs.Append(property.Key).Append(": was '").Append(val).Append("', restored to '")
                                .Append(property.Value).Append("'").AppendLine();
                        }
                    }
                }
            }
        }

        public static T DeepClone<T>(this T original, params object[] args)
        {
            return DeepClone(original, new Dictionary<object, object>(), args);
        }

        static T DeepClone<T>(this T original, Dictionary<object, object> copies, params object[] args)
        {
            var type = original.GetType();
            object result;
            // An object cloned earlier returns its existing copy. This keeps shared references
            // shared and stops cycles from recursing forever.
            if (copies.TryGetValue(original, out result))
                return (T)result;

            if (!type.IsArray)
            {
                // Only the top-level object is built with the caller's constructor arguments.
                // Nested objects are created with an empty argument list.
                var clone = (T)Activator.CreateInstance(
                    type, args);
                // The clone is recorded before its fields are copied, so a field that points back
                // to the original resolves to this clone.
                copies.Add(original, clone);

                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
                {
                    if (!field.Name.StartsWith("Owner"))
                    {
                        var val = field.GetValue(original);
                        var fieldType = field.FieldType;
                        // Value-type and string fields are copied as they are. Any other non-null
                        // reference is cloned recursively.
                        if (val != null && !fieldType.IsValueType && fieldType != typeof(string))
                            val = val.DeepClone(copies);
                        field.SetValue(clone, val);
                    }
                }
                return clone;
            }
            else
            {
                var originalArray = original as Array;
                // Array.Clone makes a shallow copy. For reference element types, each element is
                // then replaced by its own deep clone.
                var clonedArray = (Array)originalArray.Clone();
                copies.Add(original, clonedArray);
                var elementType = type.GetElementType();
                if (elementType != null && !elementType.IsValueType)
                {
                    var lengths = new int[type.GetArrayRank()];
                    var indices = new int[lengths.Length];
                    for (var i = 0; i < lengths.Length; ++i) lengths[i] = clonedArray.GetLength(i);
                    var p = lengths.Length - 1;
                    // Visits every index combination in row-major order, starting from all zeros.
                    // The Length check skips empty arrays, where even the first combination is not
                    // a valid index.
                    do
                    {
                        if (clonedArray.Length > 0)
                        {
                            var val = clonedArray.GetValue(indices);
                            if (val != null)
                                clonedArray.SetValue(val.DeepClone(copies), indices);
                        }
                    } while (Increment(indices, lengths, p));
                }

                return (T)(object)clonedArray;
            }
        }

        
        /// <summary>
        /// Advances the indices like an odometer, with the last dimension moving fastest. For
        /// lengths {2,3}, {0,2} becomes {1,0}, and from {1,2} the method returns false.
        /// </summary>
        static bool Increment(int[] indices, int[] lengths, int p)
        {
            if (p > -1)
            {
                indices[p]++;
                if (indices[p] < lengths[p])
                    return true;
                if (Increment(indices, lengths, p - 1))
                {
                    indices[p] = 0;
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    public class FinalResults
    {
        public List<double> TimeSequence { get; set; }
        public Dictionary<PlotData, List<double>> Results { get; set; }
    }
}
