/*
 * Saves one connection profile as a small XML file in a folder under the user's Personal
 * directory, and reads it back. SaveProfile and ReadProfile join the file name to that folder and
 * pass the path to the private writer or reader. The writer emits a vpc element with ip, port,
 * aes_key and use_aes_key children. The reader fills a profile with defaults, then overwrites them
 * from whichever of those elements it finds.
 */
using System;
using System.IO;
using System.Xml;

namespace VideoPlugin
{
    public class ConnectionManager
    {
        public static string GetPath
        {
            // Each access rebuilds the path and creates the folder when it is absent, so callers
            // can write into it at once. The trailing separator lets callers append a file name by
            // plain concatenation.
            get
            {
                var pluginDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                Path.DirectorySeparatorChar + "gdGCS" +
                                Path.DirectorySeparatorChar;
                if(!Directory.Exists(pluginDir))
                {
                    Directory.CreateDirectory(pluginDir);
                }
                return pluginDir;
            }
        }

        public static void SaveProfile(string fileName, ConnectionSetting newProfile)
        {
            // Path.Combine returns its second argument unchanged when that argument is already
            // rooted, so a full path built from GetPath also works here.
            SaveProfileToFile(Path.Combine(GetPath, fileName), newProfile);
        }
        public static ConnectionSetting ReadProfile(string fileName)
        {
            ConnectionSetting profile;
            ReadProfileFromFile(Path.Combine(GetPath, fileName), out profile);
            return profile;
        }

        private static void SaveProfileToFile(string filePath, ConnectionSetting profile)
        {
            using (XmlWriter writer = XmlWriter.Create(filePath))
            {
                writer.WriteStartElement("vpc");
                writer.WriteElementString("ip", profile.Host);
                writer.WriteElementString("port", profile.Port);
                writer.WriteElementString("aes_key", profile.AESKey);
                // bool.ToString gives True or False, which Boolean.Parse in the reader accepts.
                writer.WriteElementString("use_aes_key", profile.UseAESKey.ToString());
                writer.WriteEndElement();

                writer.Flush();
            }
        }
        private static void ReadProfileFromFile(string filePath, out ConnectionSetting profile)
        {
            // Defaults are set first, so an element absent from the file leaves its field at these
            // values, such as Port 3000.
            profile = new ConnectionSetting
            {
                Host = "",
                Port = "3000",
                AESKey = "",
                UseAESKey = false
            };
            // XmlReader.Create sits outside the try, so a missing or unopenable file throws to the
            // caller. Only errors while reading are swallowed, which keeps the defaults and any
            // values already read.
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                try
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            if (reader.Name.Equals("ip"))
                            {
                                // Step from the start tag onto its text node so Value holds the
                                // element's content. An empty element has no text node, and its
                                // start tag's Value is empty.
                                if (!reader.IsEmptyElement) reader.Read();
                                profile.Host = reader.Value;
                            }
                            else if (reader.Name.Equals("port"))
                            {
                                if (!reader.IsEmptyElement) reader.Read();
                                profile.Port = reader.Value;
                            }
                            else if (reader.Name.Equals("aes_key"))
                            {
                                if (!reader.IsEmptyElement) reader.Read();
                                profile.AESKey = reader.Value;
                            }
                            else if(reader.Name.Equals("use_aes_key"))
                            {
                                // This case reads without the empty-element check, and a value
                                // Boolean.Parse rejects throws, ending the loop through the catch
                                // below.
                                reader.Read();
                                profile.UseAESKey = Boolean.Parse(reader.Value);
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }
    }
}
