/*
 * Shared helpers in the root namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorraZo.Common
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }

    /// <summary>Machine categories (MachineCategoryID): amplitude machines measure force.</summary>
    public enum CategoryID
    {
        Amplitude = 1,
        Motion = 2
    }
}
