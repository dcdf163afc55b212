using System.Collections.Generic;

namespace MotionDatabaseTools.Internal.Utilities
{
    static class ListExtensions
    {
        /// <summary>
        /// Adds custom ToDelimiterSeparatedString to List class for clean concatenation
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <returns></returns>
        public static string ToDelimeterSeparatedString<T>(this List<T> thisList, string delimeter)
        {
            // Null elements become empty text; an empty list gives an empty string.
            return string.Join(delimeter, thisList);
        }

        /// <summary>
        /// This adds the object to list if the object is not null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <param name="obj"></param>
        public static void AddIfNotNull<T>(this List<T> thisList, T obj) where T : class
        {
            if (!(obj is null))
            {
                thisList.Add(obj);
            }
        }

        /// <summary>
        /// Convenience method to just check if null or count is 0 because otherwise
        /// statements can get clunky
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisList"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this List<T> thisList)
        {
            return (thisList is null || thisList.Count == 0);
        }

        /// <summary>
        /// Takes generically typed list and attempts to cast them all to type T. If unable, throws an error
        /// </summary>
        /// <typeparam name="T">Class type to convert objects in list to</typeparam>
        /// <param name="thisList"></param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException"></exception>
        public static List<T> CastContents<T>(this List<object> thisList)
        {
            var returnList = new List<T>();

            foreach (var obj in thisList)
            {
                // Null elements fail the type test and reach the throw, where GetType on null
                // raises NullReferenceException.
                if (obj is T cast)
                {
                    returnList.Add(cast);
                }
                else
                {
                    throw new System.ApplicationException("Expected list to only have objects of type \"" + typeof(T).Name + "\" but list contains at least 1 object of type \"" + obj.GetType().Name + "\"");
                }
            }

            return returnList;
        }
    }
}
