/*
 * Provides helpers for walking parsed XML node lists, and each helper throws the import tool's
 * exception when the expected shape is missing.
 */
using System.Xml;
using MotionDatabaseTools.Internal.Exceptions;

namespace MotionDatabaseTools.Internal.Utilities
{
    internal static class XmlNodeListExtensions
    {
        public static bool IsNullOrEmpty(this XmlNodeList thisXmlNodeList)
        {
            return thisXmlNodeList == null || thisXmlNodeList.Count == 0;
        }

        public static XmlNode GetRootNode(this XmlNodeList thisXmlNodeList)
        {
            // Expects a document's child list to hold exactly the declaration, whose node name is
            // "xml", followed by the root element. For "<?xml ...?><Motor/>" it returns Motor,
            // while a file with no declaration or with a top-level comment fails here.
            if (thisXmlNodeList.Count != 2)
            {
                throw new CustomMotorFileImportToolException($"Root node expected to have 2 nodes but instead found {thisXmlNodeList.Count}.");
            }

            if (thisXmlNodeList[0].Name != "xml")
            {
                throw new CustomMotorFileImportToolException($"Root first node expected to be the xml header but was not.");
            }

            return thisXmlNodeList[1];
        }

        /// <summary>
        /// Returns the first node whose Name matches exactly and case-sensitively, including any
        /// prefix; null entries are skipped, and an empty list or no match throws.
        /// </summary>
        public static XmlNode FindNodeWithName(this XmlNodeList thisXmlNodeList, string name)
        {
            if(thisXmlNodeList.IsNullOrEmpty())
            {
                throw new CustomMotorFileImportToolException("Expected node list to have one or more nodes but instead was empty. Searching for name " + name + ".");
            }

            foreach (XmlNode currentNode in thisXmlNodeList)
            {
                if(currentNode != null && currentNode.Name == name)
                {
                    return currentNode;
                }
            }

            throw new CustomMotorFileImportToolException("Expected to find node with name " + name + " but was unable to.");
        }
    }
}
