/*
 * Maps objects to and from name-keyed dictionaries through their public properties by reflection,
 * one key per property. The list helpers apply the single-item form to each element in order.
 */
using System.Collections.Generic;
using System.Reflection;

namespace MotionDatabaseTools.Internal.Utilities
{
    static class ObjectDictionaryConverter
    {
        public static object ToObject(this Dictionary<string, object> thisDictionary, System.Type objectType)
        {
            // CreateInstance needs a public parameterless constructor on objectType.
            var returnObject = System.Activator.CreateInstance(objectType);

            foreach (var prop in objectType.GetProperties())
            {
                // Every property of objectType needs a key, or the indexer throws
                // KeyNotFoundException; extra keys are ignored. ChangeType converts the stored
                // value, e.g. a long 5 into an int property.
                prop.SetValue(returnObject, System.Convert.ChangeType(thisDictionary[prop.Name], prop.PropertyType));
            }

            return returnObject;
        }

        public static List<object> ToObjects(this List<Dictionary<string, object>> thisListOfDictionaries, System.Type objectType)
        {
            var returnList = new List<object>();

            foreach (var dictionary in thisListOfDictionaries)
            {
                returnList.Add(dictionary.ToObject(objectType));
            }

            return returnList;
        }

        public static Dictionary<string, object> ToDictionary(this object thisObject)
        {
            var returnDictionary = new Dictionary<string, object>();

            foreach (var prop in thisObject.GetType().GetProperties())
            {
                // Each public property's current value is stored under its name, null values
                // included.
                returnDictionary.Add(prop.Name, prop.GetValue(thisObject, null));
            }

            return returnDictionary;
        }

        public static List<Dictionary<string, object>> ToDictionaries(this List<object> thisListOfObjects)
        {
            var returnList = new List<Dictionary<string, object>>();

            foreach (var obj in thisListOfObjects)
            {
                returnList.Add(obj.ToDictionary());
            }

            return returnList;
        }
    }
}
