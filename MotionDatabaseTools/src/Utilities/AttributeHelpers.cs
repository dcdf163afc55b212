namespace MotionDatabaseTools.Internal.Utilities
{
    static class AttributeHelpers
    {
        /// <summary>
        /// Returns null if the attributeProvider doesn't have the specified attribute
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="attributeProvider">The object that defines the attributes applied</param>
        /// <returns></returns>
        public static T GetAttributeOrNull<T>(this System.Reflection.ICustomAttributeProvider attributeProvider) where T : class
        {
            // Inherited attributes count; the first match is returned when several apply.
            foreach (var attribute in attributeProvider.GetCustomAttributes(true))
            {
                if (attribute is T concreteType)
                {
                    return concreteType;
                }
            }

            return null;
        }
    }
}
