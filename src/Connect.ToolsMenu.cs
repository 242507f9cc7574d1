using Microsoft.VisualStudio.CommandBars;

namespace ThirdHand
{
    public partial class Connect
    {
        /// <summary>
        /// The Tools popup of the host's main menu bar, found by the name that GetToolMenuName gives
        /// for the host's language.
        /// </summary>
        private CommandBarPopup GetToolsMenu()
        {
            CommandBar menuBarCommandBar = ((CommandBars)_applicationObject.CommandBars)["MenuBar"];
            return (CommandBarPopup)menuBarCommandBar.Controls[GetToolMenuName()];
        }
    }
}
