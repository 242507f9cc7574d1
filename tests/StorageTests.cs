/*
 * These tests check how the binding list is stored, and they hold helpers that the other test
 * classes use. With no saved file, LoadFromStorage gives the same list as Revert. A saved list
 * loads again, and export then import gives the same bindings. An unreadable saved file brings up
 * a message box captioned with the exception type and gives an empty list. Parallel runs are
 * turned off because every test shares the process-wide XDG_CONFIG_HOME variable and the
 * Application.Idle event.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThirdHand.Tests
{
    public class StorageTests
    {
        /// <summary>Points Mono's isolated storage (under XDG_CONFIG_HOME) at a new, empty folder.</summary>
        public static string Fresh()
        {
            // A random name under the temp folder; the folder itself is not created here.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            return folder;
        }

        /// <summary>Runs act on the newest open form once the next modal loop is idle.</summary>
        internal static void WhenShown(Action<Form> act)
        {
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                // The handler unsubscribes itself before acting, so it runs once even though Idle
                // fires again and again; it is first declared null so the lambda can name itself.
                Application.Idle -= idle;
                // The last entry in OpenForms is the form opened most recently.
                act(Application.OpenForms[Application.OpenForms.Count - 1]);
            };
            Application.Idle += idle;
        }

        internal static T Find<T>(Form form, string name) where T : Control
        {
            // Single throws unless exactly one control with this name exists anywhere in the form.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static string[] Lines(ThirdHandCommandBindingList commands)
        {
            // Turning each binding into a "word=command" line lets two lists be compared by
            // content.
            return commands.Select(c => c.SpokenWord + "=" + c.Command).ToArray();
        }

        [Fact]
        public void NoSavedFileGivesTheShippedDefaults()
        {
            Fresh();
            string[] defaults = Lines(ThirdHandCommandBindingList.Revert());
            Assert.Contains("build=Build.BuildSolution", defaults);
            Assert.Equal(defaults, Lines(ThirdHandCommandBindingList.LoadFromStorage()));
        }

        [Fact]
        public void SavedBindingsLoadAgainAndExportThenImportGivesTheSameBindings()
        {
            Fresh();
            ThirdHandCommandBindingList commands = new ThirdHandCommandBindingList
            {
                new ThirdHandCommand { SpokenWord = "copy", Command = "Edit.Copy" },
                new ThirdHandCommand { SpokenWord = "paste", Command = "Edit.Paste" }
            };
            commands.SaveToStorage();
            string file = Path.GetTempFileName();
            // The export goes through a load from storage, so the comparison covers both the
            // storage and the file paths.
            ThirdHandCommandBindingList.LoadFromStorage().SaveToFile(file);
            Assert.Equal(Lines(commands), Lines(ThirdHandCommandBindingList.LoadFromFile(file)));
        }

        [Fact]
        public void AnUnreadableSavedFileShowsItsErrorAndGivesAnEmptyList()
        {
            string folder = Fresh();
            // Saving an empty list creates vscommands.xml in the fresh folder, so its path can be
            // found.
            new ThirdHandCommandBindingList().SaveToStorage();
            File.WriteAllText(Directory.GetFiles(folder, "vscommands.xml", SearchOption.AllDirectories).Single(), "not xml");
            string caption = null;
            // The action is registered before LoadFromStorage because the message box blocks until
            // it is closed.
            WhenShown(form =>
            {
                // The message box is reached as the newest open form; closing it lets
                // LoadFromStorage return.
                caption = form.Text;
                form.Close();
            });
            Assert.Empty(ThirdHandCommandBindingList.LoadFromStorage());
            Assert.Equal("System.InvalidOperationException", caption);
        }
    }
}
