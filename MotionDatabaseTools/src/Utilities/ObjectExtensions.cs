using System;
using System.Reflection;
using MotionDatabaseTools.Internal.Utilities.Attributes;
using MotionDatabaseTools.Internal.Exceptions;

namespace MotionDatabaseTools.Internal.Utilities
{
    static class ObjectExtensions
    {
        /// <summary>
        /// Given this object, cast it to the generic type T.
        /// This is convenient for types that cannot be visibly casted which may 
        /// occur due to how reflection works (when json deserialized a 
        /// List<List<string>> is actually List<object> of List<object>)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="thisObject"></param>
        /// <returns>The object casted as T</returns>
        public static T Cast<T>(this object thisObject)
        {
            // A null object fails the test and is named "null" in the message.
            if (thisObject is T cast)
            {
                return cast;
            }
            else
            {
                string errorMessage = "Object was expected to be type \"" + typeof(T).Name + "\" but was not. Object is type \"" + (thisObject?.GetType().Name ?? "null") + "\".";
                throw new MotionDatabaseTools.Internal.Exceptions.CustomMotorFileImportToolException(errorMessage);
            }
        }

        /// <summary>
        /// If thisObject is Disposable, dispose it,
        /// else don't do anything
        /// </summary>
        /// <param name="thisObject"></param>
        public static void DisposeIfDisposable(this object thisObject)
        {
            if (thisObject != null)
            {
                if (thisObject is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Takes a given object and converts/casts it as a properly named
        /// property in the specified type.
        /// 
        /// This has the benefit of properties can be reordered, and can have names changed. This is useful
        /// for converters, which need to explicitly cast into the correct property location
        /// </summary>
        /// <param name="thisObj">Object containing data to be converted and converted into object of type <paramref name="typeToConvertTo"/></param>
        /// <param name="typeToConvertTo"></param>
        /// <returns></returns>
        public static object CopyThisIntoNew(this Object thisObj, Type typeToConvertTo)
        {
            // The target type needs a public parameterless constructor.
            var returnObj = Activator.CreateInstance(typeToConvertTo);

            foreach (var property in thisObj.GetType().GetProperties())
            {
                // Skipped properties need not exist on the target.
                if (property.GetAttributeOrNull<ConverterSkipPropertyAttribute>() != null)
                {
                    continue;
                }

                var propertyNameOverride = property.GetAttributeOrNull<ConverterPropertyNameTargetAttribute>();
                var propertyNameToFind = propertyNameOverride != null ? propertyNameOverride.AlternateName : property.Name;
                // Target properties absent from the source keep their defaults; a source property
                // with no target throws.
                if (typeToConvertTo.GetProperty(propertyNameToFind) is PropertyInfo convertedProperty)
                {
                    // Values are assigned by reference, so reference-typed properties such as
                    // lists are shared between source and copy.
                    convertedProperty.SetValue(returnObj, property.GetValue(thisObj, null));
                }
                else
                {
                    string errorMessage = "Unable to find property with name " + propertyNameToFind + " in type " + typeToConvertTo.Name + ". Converting type " + thisObj.GetType().Name + " into " + typeToConvertTo.Name + ".";
                    throw new CustomMotorFileImportToolException(errorMessage);
                }
            }
            return returnObj;
        }
    }
}
