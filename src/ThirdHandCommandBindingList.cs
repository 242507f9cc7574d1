/*
 * Keeps the speech command bindings as an XML-serialized list. The list is saved under a fixed
 * name in this assembly's per-user isolated storage, or to any file the caller chooses.
 * LoadFromStorage reads the stored copy; when no stored file exists it falls back to Revert, which
 * deserializes the default list from an embedded resource string. SaveToStorage overwrites that
 * same file, and as a BindingList the list raises change notifications to bound controls.
 */
using System;
using System.Linq;
using EnvDTE80;
using System.Speech.Recognition;
using EnvDTE;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using ThirdHand.Properties;

namespace ThirdHand
{
    [Serializable]
    public class ThirdHandCommandBindingList : BindingList<ThirdHandCommand>
    {
        /// <summary>
        /// Shared by LoadFromStorage and SaveToStorage, so both read and write the same isolated
        /// storage file.
        /// </summary>
        const string CommandFilename = "vscommands.xml";
        // Constructs a new list from the isolated storage copy
        internal static ThirdHandCommandBindingList LoadFromStorage()
        {
            // Starts as an empty list. This empty list is what the method returns when
            // deserialization fails with anything other than a missing file.
            ThirdHandCommandBindingList commands = new ThirdHandCommandBindingList();

            IsolatedStorageFile isoStoreFile = IsolatedStorageFile.GetUserStoreForAssembly();
            XmlSerializer serializer = new XmlSerializer(typeof(ThirdHandCommandBindingList));

            try
            {
                // Open the stream from the IsoStore.
                using (IsolatedStorageFileStream stream =
                    new IsolatedStorageFileStream(CommandFilename,
                        FileMode.Open, isoStoreFile))
                {
                    // The as cast yields null instead of throwing if the XML holds another type.
                    commands = serializer.Deserialize(stream) as ThirdHandCommandBindingList;
                    stream.Close();
                }
            }
            catch (FileNotFoundException)
            {
                // If we can't find the file, restore the default list
                return ThirdHandCommandBindingList.Revert();
            }
            catch (Exception e)
            {
                // Errors other than a missing file are shown in a message box and not rethrown, so
                // loading goes on with the empty list.
                MessageBox.Show(e.ToString(),
                    e.GetType().FullName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // Runs on every path, including the early return through Revert.
                isoStoreFile.Dispose();
            }

            return commands;
        }

        /// <summary>
        /// Unlike LoadFromStorage, this method lets any error in opening or reading the file reach
        /// the caller and does not fall back to the defaults.
        /// </summary>
        internal static ThirdHandCommandBindingList LoadFromFile(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ThirdHandCommandBindingList));
                ThirdHandCommandBindingList commands = serializer.Deserialize(stream) as ThirdHandCommandBindingList;
                stream.Close();
                return commands;
            }
        }

        // This method returns the initial list of command bindings as we ship them
        internal static ThirdHandCommandBindingList Revert()
        {
            // Create the in-memory list from the serialized default commands in the resource file
            using (StringReader stringReader = new StringReader(Properties.Resources.InitialSetOfCommands))
            {
                // The resource is parsed again on each call, so each caller gets its own new list.
                XmlSerializer serializer = new XmlSerializer(typeof(ThirdHandCommandBindingList));
                return serializer.Deserialize(stringReader) as ThirdHandCommandBindingList;
            }
        }

        // Save the current list to isolated storage
        internal void SaveToStorage()
        {
            // Create the file in isolated storage
            using (IsolatedStorageFile isoStoreFile = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // FileMode.Create replaces any earlier file, so the stored copy holds only the
                // current list.
                using (IsolatedStorageFileStream stream =
                    new IsolatedStorageFileStream(CommandFilename,
                        FileMode.Create, isoStoreFile))
                {
                    // Save the current contents of the list to the file stream.
                    XmlSerializer serializer = new XmlSerializer(typeof(ThirdHandCommandBindingList));
                    serializer.Serialize(stream, this);
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        internal void SaveToFile(string fileName)
        {
            // Writes the same XML format as SaveToStorage, so LoadFromFile can read the file back;
            // any existing file is overwritten.
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ThirdHandCommandBindingList));
                serializer.Serialize(stream, this);
                stream.Flush();
                stream.Close();
            }
        }
    }
}
