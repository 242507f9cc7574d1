/*
 * These tests check the commands dialog against isolated storage: each one starts on an empty
 * storage folder, opens the form on what storage gives, edits the grid or clicks a button, and
 * then reads storage or the grid back. OK saves the grid's list; Cancel has no click handler, so
 * it saves nothing; Revert replaces the grid's list without saving it.
 */
using System.Windows.Forms;
using Xunit;

namespace ThirdHand.Tests
{
    public class ConfigureCommandsFormTests
    {
        private static string FirstWordAfterClicking(string buttonName)
        {
            using (ConfigureCommandsForm form = new ConfigureCommandsForm())
            {
                form.Show();
                // With fresh storage the first row holds the first shipped default, whose word is
                // "build", so a saved "compile" can only come from this edit.
                StorageTests.Find<DataGridView>(form, "commandsGridView").Rows[0].Cells[0].Value = "compile";
                StorageTests.Find<Button>(form, buttonName).PerformClick();
            }
            // Storage is read after the form is disposed, so only what a click saved can show up
            // here.
            return ThirdHandCommandBindingList.LoadFromStorage()[0].SpokenWord;
        }

        [Fact]
        public void OkSavesTheGridsEditedBindings()
        {
            StorageTests.Fresh();
            Assert.Equal("compile", FirstWordAfterClicking("okButton"));
        }

        [Fact]
        public void CancelSavesNothing()
        {
            StorageTests.Fresh();
            Assert.Equal("build", FirstWordAfterClicking("cancelButton"));
        }

        [Fact]
        public void RevertShowsTheShippedDefaults()
        {
            StorageTests.Fresh();
            // One saved binding whose word is not "build" makes the form open on something other
            // than the defaults.
            new ThirdHandCommandBindingList { new ThirdHandCommand { SpokenWord = "copy", Command = "Edit.Copy" } }.SaveToStorage();
            using (ConfigureCommandsForm form = new ConfigureCommandsForm())
            {
                form.Show();
                DataGridView grid = StorageTests.Find<DataGridView>(form, "commandsGridView");
                Assert.Equal("copy", grid.Rows[0].Cells[0].Value);
                StorageTests.Find<Button>(form, "revertButton").PerformClick();
                // A new Revert call and the grid's list have the same count only if the grid now
                // holds the full default list.
                Assert.Equal(ThirdHandCommandBindingList.Revert().Count, ((ThirdHandCommandBindingList)grid.DataSource).Count);
                Assert.Equal("build", grid.Rows[0].Cells[0].Value);
            }
        }
    }
}
