/*
 * Serializes objects to XML files and reads them back, creates files and directories and widens
 * their access control lists with read and modify rules for broad built-in groups, and shortens
 * long paths for display. With initPermissions set, SerializeFile first runs
 * grantPermissionsAndCreateFile, which may create the parent directory and passes each new
 * directory's or file's security object through the two AddUserPermissions helpers before applying
 * it; only then does serializeFile write the XML. Most methods catch their own exceptions and
 * report a false return instead of throwing. All members are static and no state is shared between
 * calls.
 */
using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace D_FUNCTIONS_Console
{
    class D_FILESYSTEM
    {

        /// <summary>
        /// Keeps the root (a drive like "C:" or one leading backslash), the first two segments and
        /// the last two, and replaces everything between with "\...". For example "C:\a\b\c\d\e\f"
        /// gives group 1 "C:", group 2 "\a\b", greedy ".*" "\c\d" and group 3 "\e\f", so the result
        /// is "C:\a\b\...\e\f". A UNC path "\\srv\sh\x\y\z" becomes "\\srv\sh\...\y\z". A null path
        /// throws from Regex.IsMatch.
        /// </summary>
        public static string GetCompactedPathNET_OBSOLETE(string path)
        {

            if (
                Regex.IsMatch(
                    path,
                    "^(\\w+:|\\\\)(\\\\[^\\\\]+\\\\[^\\\\]+).*(\\\\[^\\\\]+\\\\[^\\\\]+)$"
                    )
                    
                    )
            {
                return Regex.Replace(
                    path,
                    "^(\\w+:|\\\\)(\\\\[^\\\\]+\\\\[^\\\\]+).*(\\\\[^\\\\]+\\\\[^\\\\]+)$",
                    "$1$2\\...$3");
            }
            // Paths without a root followed by at least four segments fail the match and come back
            // unchanged.
            return path;
        }

        /// <summary>
        /// Writes a tab-separated table with a header row and then opens the written file.
        /// </summary>
        private static void generateFile(string filename)
        {
            // This constructor creates the file or overwrites an existing one.
            StreamWriter outFile = new StreamWriter(filename);
            outFile.WriteLine("z" +
                                "\t" + "mm" +
                                "\t" + "z2");

            // i runs 15, 20, …, 100, which gives 18 rows with mm from 1.5 to 10.0 in steps of 0.5.
            for (int i = 15; i < 101; i += 5)
            {

                double mm = Math.Round((double)i / 10, 1);
                double z = 1;
                double z2 = 2;

                // The first row reads "1.5", "01.000" and "2.00" separated by tabs, because
                // "00.000" pads z to two integer digits.
                outFile.WriteLine(Math.Round(mm, 1).ToString("0.0") +
                            "\t" + Math.Round(z, 3).ToString("00.000") +
                            "\t" + Math.Round(z2, 1).ToString("0.00"));
            }
            outFile.Close();

            

            // The writer is closed first, so the started process sees the complete file.
            System.Diagnostics.Process.Start(filename);
        }

        /// <summary>
        /// Returns true only when the whole object was written; any exception, including a null
        /// data, yields false.
        /// </summary>
        private static bool serializeFile(String filepath, object data)
        {
            bool success = false;
            try
            {
                // The serializer is built for the runtime type of data, not a declared type, so
                // derived objects serialize with their own members.
                System.Xml.Serialization.XmlSerializer writer =
                     new System.Xml.Serialization.XmlSerializer(data.GetType());

                // The file is truncated when opened, so a failure during Serialize leaves an
                // incomplete file on disk.
                using (System.IO.TextWriter file = new System.IO.StreamWriter(filepath))
                {
                    writer.Serialize(file, data);
                    file.Close();
                }
                success = true;
            }
            catch
            {

            }

            return success;
        }

        /// <summary>
        /// Tries to add five Allow rules: read and execute for the world SID, modify for built-in
        /// Users, read and execute for Remote Desktop Users, and again read and modify by the
        /// account names "Everyone" and "Users". Each attempt has its own try, so one failing rule
        /// does not stop the rest.
        /// </summary>
        public static DirectorySecurity AddUserPermissionsToDirectorySecurity(DirectorySecurity existingRules)
        {

            DirectorySecurity returnRulesEnhansed = existingRules;
            DirectorySecurity returnRulesWithoutNew = existingRules;//this is because rules cannot be enhanced if we cannot add the new ones

            // The domain argument is null because these well-known SIDs are local and need no
            // domain SID.
            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            SecurityIdentifier userDomain = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            SecurityIdentifier remoteUser = new SecurityIdentifier(WellKnownSidType.BuiltinRemoteDesktopUsersSid, null);

            try
            {
                // ContainerInherit with ObjectInherit and no propagation flags makes the rule
                // apply to the directory itself, its subdirectories and its files.
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule(everyone,
                    FileSystemRights.ReadAndExecute,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule(userDomain,
                    FileSystemRights.Modify,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule(remoteUser,
                    FileSystemRights.ReadAndExecute,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                // A string identity has to be translated to a SID when the rule is added; if the
                // name can't be resolved on this machine, the exception is caught and only this
                // rule is skipped.
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule("Everyone",
                    FileSystemRights.ReadAndExecute,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule("Users",
                    FileSystemRights.Modify,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }

            

            // Both local variables only ever hold existingRules, so the caller's object is
            // modified in place and that same object is returned.
            return returnRulesWithoutNew;


        }

        /// <summary>
        /// Same five rules as the directory variant but without inheritance flags, since a file has
        /// no children to pass rules to. The passed object is modified in place and returned.
        /// </summary>
        public static FileSecurity AddUserPermissionsToFileSecurity(FileSecurity existingRules)
        {

            FileSecurity returnRulesEnhansed, returnRulesWithoutNew;
            returnRulesEnhansed = existingRules;
            returnRulesWithoutNew = existingRules;//this is because rules cannot be enhanced if we cannot add the new ones

            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            SecurityIdentifier userDomain = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            SecurityIdentifier remoteUser = new SecurityIdentifier(WellKnownSidType.BuiltinRemoteDesktopUsersSid, null);

            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule(everyone,
                    FileSystemRights.ReadAndExecute,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule(userDomain,
                    FileSystemRights.Modify,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule(remoteUser,
                    FileSystemRights.ReadAndExecute,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule("Everyone",
                    FileSystemRights.ReadAndExecute,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }
            try
            {
                returnRulesEnhansed.AddAccessRule(new FileSystemAccessRule("Users",
                    FileSystemRights.Modify,
                    AccessControlType.Allow));
                returnRulesWithoutNew = returnRulesEnhansed;
            }
            catch (Exception ex)
            {
                returnRulesEnhansed = returnRulesWithoutNew;
            }

            return returnRulesWithoutNew;


        }


        /// <summary>
        /// check if file exists, if not - generate one
        /// serialize with xml file that all local users may modify and everyone may read
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <param name="initPermissions"></param>
        public static bool SerializeFile(String fileName, object data, bool initPermissions)
        {
            // The && short-circuits: when the file cannot be prepared, nothing is serialized and
            // false is returned.
            if (initPermissions)
            {
                return grantPermissionsAndCreateFile(fileName, true) && serializeFile(fileName, data);
            }
            else
            {
                return serializeFile(fileName, data);
            }
        }



        /// <summary>
        /// Ensures the parent directory and the file exist and grants the user rules on the file.
        /// With enableDeletion, any existing file is replaced by an empty one first. Returns false
        /// on any exception, possibly after the directory or file was already created.
        /// </summary>
        public static bool grantPermissionsAndCreateFile(String fileName, bool enableDeletion)
        {

            try
            {
                System.IO.FileInfo file = new System.IO.FileInfo(fileName);
                // Only a directory created here gets the extra rules; an existing directory's ACL
                // is left as is. CreateDirectory also creates missing ancestors, but the rules are
                // set on the leaf only.
                if (!Directory.Exists(file.DirectoryName))
                {
                    DirectoryInfo infoDir = Directory.CreateDirectory(file.DirectoryName);
                    DirectorySecurity ds = infoDir.GetAccessControl();
                    DirectorySecurity finalDir = D_FILESYSTEM.AddUserPermissionsToDirectorySecurity(ds);
                    infoDir.SetAccessControl(finalDir);
                }
                if (enableDeletion)
                {
                    // File.Delete does not throw when the file is absent, so this step is harmless
                    // for a new path.
                    System.IO.File.Delete(file.FullName);
                }
                if (!System.IO.File.Exists(file.FullName))
                {

                    // An empty file is created so that its security descriptor can be read and
                    // changed below.
                    System.IO.File.WriteAllText(fileName, "");
                }


                // The rules are added whether the file is new or already existed.
                FileSecurity fs = File.GetAccessControl(fileName);
                FileSecurity final = D_FILESYSTEM.AddUserPermissionsToFileSecurity(fs);
                File.SetAccessControl(fileName, final);
                return true;
            }
            catch (Exception ex) { }
            return false;
        }

        /// <summary>
        /// Unlike grantPermissionsAndCreateFile, this applies the rules to the directory even when
        /// it already existed. Any exception makes it return false.
        /// </summary>
        public static bool CreateDirectoryWithPermissions(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);

                DirectorySecurity ds = di.GetAccessControl();
                DirectorySecurity final = D_FILESYSTEM.AddUserPermissionsToDirectorySecurity(ds);
                di.SetAccessControl(final);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool SerializeFile_Append(string directoryPath, string filename, Object data)
        {

            // Plain concatenation, so directoryPath must end in a separator: "C:\data\" + "a.xml"
            // gives "C:\data\a.xml".
            string path = directoryPath + filename;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                // A missing or malformed file throws here and the method returns false.
                doc.Load(path);

                // create new element
                XmlElement new_element = doc.CreateElement("child");
                // A "child" element with fixed text is appended under the root element; the data
                // argument does not affect what is written.
                new_element.InnerText = "This row is being appended to the end of the document.";
                doc.DocumentElement.AppendChild(new_element);

                // Save rewrites the whole file, not just the new element.
                doc.Save(path);
                return true;
            }
            catch (Exception e)
            {

            }


            return false;
        }
        /// <summary>
        /// if file does not exist return false and null
        /// deserialize from xml file to object
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="rootAttributeString"></param>
        /// <returns></returns>
        public static bool deserializeFile(String fileName, Type type, out Object data, string rootAttributeString)
        {
            data = null;
            bool success = true;
            // The serializer is created outside any try, so an exception from its constructor
            // reaches the caller. The XmlRootAttribute sets the expected root element name instead
            // of the one derived from type.
            System.Xml.Serialization.XmlSerializer reader =
                     new System.Xml.Serialization.XmlSerializer(type, new XmlRootAttribute(rootAttributeString));
            System.IO.TextReader file;
            try
            {
                file = new System.IO.StreamReader(fileName);
            }
            catch (Exception ex)
            {
                // When the file can't be opened, data stays null.
                return false;
            }

            try
            {
                data = reader.Deserialize(file);
            }
            catch (Exception ex)
            {
                // After a failed Deserialize, data stays null, and the file is still closed in the
                // next step.
                success = false;
            }
            try
            {
                file.Close();
            }
            catch (Exception ex)
            {
                // If closing fails after a successful read, data holds the object even though
                // false is returned.
                success = false;
            }
            if (success)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same flow as the overload above, but the root element name comes from the type's own XML
        /// mapping.
        /// </summary>
        public static bool deserializeFile(String fileName, Type type, out Object data)
        {
            data = null;
            bool success = true;
            System.Xml.Serialization.XmlSerializer reader =
                     new System.Xml.Serialization.XmlSerializer(type);
            System.IO.TextReader file;
            try
            {
                file = new System.IO.StreamReader(fileName);
            }
            catch (Exception ex)
            {
                return false;
            }

            try
            {
                data = reader.Deserialize(file);
            }
            catch (Exception ex)
            {
                success = false;
            }
            try
            {
                file.Close();
            }
            catch (Exception ex)
            {
                success = false;
            }
            if (success)
                return true;
            else
                return false;
        }
        /// <summary>
        /// GetAccessRules(true, true, …) returns both explicit and inherited rules, with identities
        /// given as SIDs.
        /// </summary>
        static void checkWritePermission(string filePath)
        {
            //Get a FileSecurity object that represents the
            //current security settings.

            System.Security.AccessControl.FileSecurity fs = System.IO.File.GetAccessControl(filePath);

            // Get the collection of authorization rules.
            AuthorizationRuleCollection authRules =
            fs.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            
            for (int i = 0; i < authRules.Count; i++)
            {
                FileSystemAccessRule rule = (FileSystemAccessRule)authRules[i];
                // A rule matches only if it is a Deny rule whose rights include every ReadData
                // bit.
                if (rule.AccessControlType ==
                    System.Security.AccessControl.AccessControlType.Deny &&
                    (rule.FileSystemRights &
                    System.Security.AccessControl.FileSystemRights.ReadData) ==
                    System.Security.AccessControl.FileSystemRights.ReadData)
                {
                    return;
                }
            }


            return;
        }
    }
}
