using MotionDatabaseTools.Internal.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MotionDatabaseTools.Internal.Utilities
{
    /// <summary>
    /// Holds flags in a static dictionary shared process-wide; Initialize replaces the whole set.
    /// </summary>
    static class FeatureFlags
    {
        private static Dictionary<string, string> m_featureFlags = new Dictionary<string, string>();

        /// <summary>
        /// Initializes the feature flags from the content of a feature flag file.
        /// Each line holds name=value; lines that do not hold exactly one '=' are ignored.
        /// A later line with the same name overrides an earlier one.
        /// </summary>
        /// <param name="featureFlagsFileContent"></param>
        public static void Initialize(string featureFlagsFileContent)
        {
            m_featureFlags.Clear();

            // Lines are split on Environment.NewLine only, so content with other line endings ends
            // up as one line, which usually holds more than one '=' and is dropped.
            string[] lineStrings = featureFlagsFileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach(var line in lineStrings)
            {
                var nameValue = GetFeatureNameValue(line);
                if (nameValue is null)
                {
                    continue;
                }
                (string name, string value) = nameValue;
                // Split never yields null parts, so this check keeps names with empty text, such
                // as "=true".
                if (!(name is null || value is null))
                {
                    if (m_featureFlags.ContainsKey(name))
                    {
                        m_featureFlags[name] = value;
                    }
                    else
                    {
                        m_featureFlags.Add(name, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the state of the feature flag. Returns defaultValue if not set or not a valid boolean
        /// </summary>
        /// <param name="featureFlagName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetFeatureFlagState(string featureFlagName, bool defaultValue = false)
        {
            if(!m_featureFlags.ContainsKey(featureFlagName))
            {
                return defaultValue;
            }

            // Convert.ToBoolean accepts only "True"/"False" in any case, with surrounding
            // whitespace allowed; other text falls back to defaultValue.
            try
            {
                return Convert.ToBoolean(m_featureFlags[featureFlagName]);
            }
            catch
            {
                return defaultValue;
            }
        }

        private static Tuple<string, string> GetFeatureNameValue(string featuerFlag)
        {
            string[] splitLine = featuerFlag.Split('=');
            // A value containing '=' gives three or more parts and the line is ignored.
            if(splitLine.Count() != 2)
            {
                return null;
            }

            return new Tuple<string, string>(splitLine[0], splitLine[1]);
        }
    }
}
