using System;
using System.Windows.Forms;

namespace ThirdHand
{
    /// <summary>
    /// Edits the saved bindings of spoken words to commands in a grid. Import, Export and Revert
    /// work on the grid's list; only OK saves it to storage.
    /// </summary>
    public partial class ConfigureCommandsForm : Form
    {
        private ThirdHandCommandBindingList _commands;

        public ConfigureCommandsForm()
        {
            InitializeComponent();
            ShowCommands(ThirdHandCommandBindingList.LoadFromStorage());
        }

        private void ShowCommands(ThirdHandCommandBindingList commands)
        {
            _commands = commands;
            commandsGridView.DataSource = _commands;
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            // A file that cannot be read is shown as LoadFromStorage shows it, and the grid keeps
            // its list.
            try
            {
                ShowCommands(ThirdHandCommandBindingList.LoadFromFile(openFileDialog.FileName));
            }
            catch (Exception caught)
            {
                MessageBox.Show(caught.ToString(),
                    caught.GetType().FullName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                _commands.SaveToFile(saveFileDialog.FileName);
        }

        private void revertButton_Click(object sender, EventArgs e)
        {
            ShowCommands(ThirdHandCommandBindingList.Revert());
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            _commands.SaveToStorage();
        }
    }
}
