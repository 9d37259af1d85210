/*
 * Looks up localized strings by name and culture through a .NET ResourceManager, and builds a
 * table of keyboard shortcut codes from an XML file beside the executing assembly. Each
 * constructor creates the ResourceManager for a base name and assembly, then calls ReadKeyCommnads
 * to fill m_dictShortcutKeys. Errors are logged or silently skipped rather than thrown, so an
 * instance can exist with a null manager or an empty shortcut table. GetString strips parentheses
 * from the name before the lookup and returns an empty string on any exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Collections;
using System.Xml;
namespace PelneFen
{
    public class ClassResourceManager
    {
        public log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("ClassResourceManager class");
        public System.Resources.ResourceManager p_objResourceManager = null;
        public string CLASS_NAME = "ClassResourceManager";
        /// <summary>
        /// Maps the sum of a command's key codes to the command name; the first command read for a
        /// given sum keeps it.
        /// </summary>
        public Dictionary<int, string> m_dictShortcutKeys = new Dictionary<int, string>();
        public ClassResourceManager()
        {
            try
            {
                // The ResourceManager constructor does not load resources, so a missing resource
                // set only shows up later as an exception inside GetString, where it is caught.
                p_objResourceManager = new ResourceManager("MailExaminer.MailExaminer",
                                Assembly.GetExecutingAssembly());

                ReadKeyCommnads();

            }
            catch (Exception exc)
            {

                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::" + "Exception Message::" + exc.Message);
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::" + "Stack Trace::" + exc.StackTrace);

            }

        }
        /// <summary>
        /// Resources come from the given assembly, but ReadKeyCommnads still finds KeyCommands.xml
        /// next to the executing assembly, not next to this one.
        /// </summary>
        public ClassResourceManager(Assembly p_objExecutingAssembly)
        {
            try
            {
                p_objResourceManager = new ResourceManager("MailExaminer.MailExaminer",
                                                            p_objExecutingAssembly);
                ReadKeyCommnads();
            }
            catch (Exception exc)
            {

                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::" + "Exception Message::" + exc.Message);
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::" + "Stack Trace::" + exc.StackTrace);
            }
        }

        /// <summary>
        /// The caller picks the resource base name as well as the assembly; the shortcut table is
        /// read the same way as in the other constructors.
        /// </summary>
        public ClassResourceManager(string p_strFullyQualiFiedNameSpace, Assembly p_objExecutingAssembly)
        {
            try
            {
                p_objResourceManager = new ResourceManager(p_strFullyQualiFiedNameSpace,
                                                            p_objExecutingAssembly);
                ReadKeyCommnads();
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::" + "Exception Message::" + exc.Message);
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::" + "Stack Trace::" + exc.StackTrace);
            }
        }

        public string GetString(string p_strName, string p_strSelectedLanguage)
        {
            try
            {
                // Removing the ( and ) from the string to get rid of marking key
                if (p_strName.Contains("(") || p_strName.Contains(")"))
                {
                    // Every parenthesis is removed wherever it appears, so "Save (S)" is looked up
                    // as "Save S".
                    p_strName = p_strName.Replace("(", "");
                    p_strName = p_strName.Replace(")", "");
                }
                // Passing string to resource manager to get translation from the corresponding resx file
                CultureInfo ci = new CultureInfo(p_strSelectedLanguage);

                // An unknown culture name makes CultureInfo throw, which ends in the catch below;
                // a name missing from every resource set makes ResourceManager return null, so
                // callers can get either null or an empty string.
                return p_objResourceManager.GetString(p_strName, ci);
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("ClassResourceManager->GetString::" + "Exception Message::" + exc.Message);
                m_objLogFile.Error("ClassResourceManager->GetString::" + "Stack Trace::" + exc.StackTrace);
            }

            return "";
        }

        internal void ReadKeyCommnads()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            XmlNode xmlNd = null;
            XmlNodeList nodeList = null;
            try
            {
                // A missing file is not an error: the method returns and the shortcut table stays
                // empty.
                if (!System.IO.File.Exists(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\KeyCommands.xml"))
                    return;

                xmlDoc.Load(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\KeyCommands.xml");

                nodeList = xmlDoc.GetElementsByTagName("Commands");

                // Only the first Commands element is read; if there is none, xmlNd is null and the
                // loop throws, which the outer catch logs.
                xmlNd = nodeList[0];

                int keyCode = 0;

                //Iterate through all Command Nodes
                foreach (XmlNode node in xmlNd.ChildNodes)
                {
                    try
                    {
                        // Reset for each command, so a node with no children or more than four
                        // gets code 0 rather than the previous command's code.
                        keyCode = 0;
                        //Get Key Command Name
                        String strCommandName = node.Attributes["name"].Value.ToString();

                        if (node.ChildNodes != null)
                        {
                            //For one Key Command.
                            switch (node.ChildNodes.Count)
                            {
                                case 1:
                                    // A missing name or code attribute, or a code that is not an
                                    // integer, throws and the inner catch skips just that command
                                    // without logging.
                                    keyCode = int.Parse(node.ChildNodes[0].Attributes["code"].Value.ToString());
                                    break;
                                case 2:
                                    // Codes are added, so children with codes 100 and 5 give the
                                    // key 105.
                                    keyCode = int.Parse(node.ChildNodes[0].Attributes["code"].Value.ToString()) +
                                    int.Parse(node.ChildNodes[1].Attributes["code"].Value.ToString());
                                    break;
                                case 3:
                                    keyCode = int.Parse(node.ChildNodes[0].Attributes["code"].Value.ToString()) +
                                    int.Parse(node.ChildNodes[1].Attributes["code"].Value.ToString()) + int.Parse(node.ChildNodes[2].Attributes["code"].Value.ToString());
                                    break;
                                case 4:
                                    keyCode = int.Parse(node.ChildNodes[0].Attributes["code"].Value.ToString()) +
                                    int.Parse(node.ChildNodes[1].Attributes["code"].Value.ToString())
                                    + int.Parse(node.ChildNodes[2].Attributes["code"].Value.ToString()) + int.Parse(node.ChildNodes[3].Attributes["code"].Value.ToString());
                                    break;

                            }

                        }
                        // When two commands sum to the same code, the later one is dropped
                        // silently.
                        if (!m_dictShortcutKeys.ContainsKey(keyCode))
                            m_dictShortcutKeys.Add(keyCode, strCommandName);
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception exc)
            {
                // Reaches here for load or parse failures of the whole file, not for single bad
                // commands.
                m_objLogFile.Error("ClassResourceManager->ReadKeyCommnads::" + "Exception Message::" + exc.Message);
                m_objLogFile.Error("ClassResourceManager->ReadKeyCommnads::" + "Stack Trace::" + exc.StackTrace);
            }

        }

    }
}
