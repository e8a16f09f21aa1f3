/*
 * Copies of objects whose copy must not share state with the original.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace LorraZo.Common.DeepClone
{
    /// <summary>
    /// Deep copies by reflection: Copy walks every field and array element, and the copies
    /// dictionary, keyed by reference identity, maps each source object to one copy, so shared
    /// references and cycles stay shared in the result.
    /// </summary>
    public static class ObjectClone
    {
        /// <summary>A deep copy: every object and array that the source reaches is copied once.</summary>
        public static T Clone<T>(T source)
        {
            return (T)Copy(source, new Dictionary<object, object>(new ReferenceComparer()));
        }

        /// <summary>A copy of the object with copies of the members it holds.</summary>
        public static T MemberCopy<T>(T source)
        {
            return Clone(source);
        }

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null) return null;
            Type type = source.GetType();
            // These values come back as they are, not copied.
            if (type.IsPrimitive || type.IsEnum || source is string || source is Delegate || type.IsPointer) return source;
            object copy;
            // The copy is registered before its fields are filled, so a cycle back to source ends
            // here instead of recursing forever.
            if (copies.TryGetValue(source, out copy)) return copy;
            if (type.IsArray)
            {
                Array array = (Array)source;
                Array arrayCopy = (Array)array.Clone();
                copies.Add(source, arrayCopy);
                // Array.Clone already copies primitive elements; any other element still points at
                // the original and is replaced below.
                if (!type.GetElementType().IsPrimitive)
                {
                    int[] index = new int[array.Rank];
                    CopyElements(array, arrayCopy, 0, index, copies);
                }
                return arrayCopy;
            }
            // No constructor runs; every field is set below.
            copy = FormatterServices.GetUninitializedObject(type);
            copies.Add(source, copy);
            // DeclaredOnly on each base type in turn reaches the private fields of base classes,
            // which the derived type's GetFields does not list.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, Copy(field.GetValue(source), copies));
                }
            }
            return copy;
        }

        private static void CopyElements(Array source, Array copy, int dimension, int[] index, Dictionary<object, object> copies)
        {
            // Visits every index using each dimension's own bounds, the last dimension fastest,
            // rewriting the shared index array in place.
            for (int i = source.GetLowerBound(dimension); i <= source.GetUpperBound(dimension); i++)
            {
                index[dimension] = i;
                if (dimension + 1 < source.Rank)
                    CopyElements(source, copy, dimension + 1, index, copies);
                else
                    copy.SetValue(Copy(source.GetValue(index), copies), index);
            }
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Distinct objects whose Equals calls them equal still get separate copies.
            /// </summary>
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
