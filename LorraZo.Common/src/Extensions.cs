/*
 * Extension methods shared by the parts.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LorraZo.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool IsStringEmpty(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text.IndexOf(value, comparison) >= 0;
        }
    }

    public static class ExceptionExtensions
    {
        /// <summary>Type, message and stack of the exception and of each inner exception.</summary>
        public static string ToCustomString(this Exception exc)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = exc; e != null; e = e.InnerException)
            {
                if (e != exc) text.Append(Environment.NewLine + "Inner exception: ");
                text.Append(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
            }
            return text.ToString();
        }

        /// <summary>Type and message of the exception and of each inner exception.</summary>
        public static string ToShortCustomString(this Exception exc)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = exc; e != null; e = e.InnerException)
            {
                if (e != exc) text.Append(Environment.NewLine);
                text.Append(e.GetType().Name + ": " + e.Message);
            }
            return text.ToString();
        }
    }

    public static class DateTimeExtensions
    {
        /// <summary>Age in whole years on today's date.</summary>
        public static int CalculateAge(this DateTime dateOfBirth)
        {
            DateTime today = DateTime.Today;
            int age = today.Year - dateOfBirth.Year;
            if (dateOfBirth.Date > today.AddYears(-age)) age--;
            return age;
        }
    }

    /// <summary>
    /// A machine (key) with its selected exercises or tests (values).
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>Adds the values to the key's list, each once; a new key gets a list of its own.</summary>
        public static void AddDictElement(this Dictionary<int, List<int>> dict, int key, List<int> values)
        {
            List<int> list;
            if (!dict.TryGetValue(key, out list))
            {
                list = new List<int>();
                dict.Add(key, list);
            }
            foreach (int value in values)
            {
                if (!list.Contains(value)) list.Add(value);
            }
        }

        public static void RemoveDictElement(this Dictionary<int, List<int>> dict, int key)
        {
            dict.Remove(key);
        }

        /// <summary>Removes the values from the key's list, and the key once its list is empty.</summary>
        public static void RemoveDictElement(this Dictionary<int, List<int>> dict, int key, List<int> values)
        {
            List<int> list;
            if (!dict.TryGetValue(key, out list)) return;
            list.RemoveAll(values.Contains);
            if (list.Count == 0) dict.Remove(key);
        }

        /// <summary>Removes the elements of remove, except those that retain also holds.</summary>
        public static void ConditionalRemoveDictElement(this Dictionary<int, List<int>> dict,
            Dictionary<int, List<int>> retain, Dictionary<int, List<int>> remove)
        {
            if (remove == null) return;
            foreach (KeyValuePair<int, List<int>> element in remove)
            {
                List<int> kept;
                retain.TryGetValue(element.Key, out kept);
                List<int> values = new List<int>();
                foreach (int value in element.Value)
                {
                    if (kept == null || !kept.Contains(value)) values.Add(value);
                }
                dict.RemoveDictElement(element.Key, values);
            }
        }

        public static void AddDictElementIfNotExist<TValue>(this Dictionary<int, TValue> dict, int key, TValue value)
        {
            if (!dict.ContainsKey(key)) dict.Add(key, value);
        }
    }
}
