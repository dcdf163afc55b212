using System;
using System.Linq;
using System.IO;

namespace MotionDatabaseTools
{
    public static class MotionDatabaseHelpers
    {
        /// <summary>
        /// This function initializes the features in the application from the FeatureFlags.txt file.
        /// </summary>
        public static void InitializeFeatures()
        {
            Internal.Utilities.FeatureFlags.Initialize(GetFeatureFlagsFileContent());
        }
        /// <summary>
        /// This function returns FeatureFlags.txt file contents as a string. 
        /// </summary>
        /// <returns>
        /// Contents of FeatureFlags.txt file.
        /// </returns>
        private static string GetFeatureFlagsFileContent()
        {
            // The flag file is expected directly in the application base directory.
            string featureFlagsFilePath = AppContext.BaseDirectory + $@"\FeatureFlags.txt";

            // A missing file is not an error. Features are initialized from empty content instead.
            if (!File.Exists(featureFlagsFilePath))
            {
                return "";
            }

            return File.ReadAllText(featureFlagsFilePath);
        }
    }
}
