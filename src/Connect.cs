using System;
using System.Resources;
using System.Reflection;
using System.Globalization;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace ThirdHand
{
    public partial class Connect : Extensibility.IDTExtensibility2, IDTCommandTarget
    {
        private ThirdHandSpeechListener _theListener;
        // The object for implementing an Add-in.
        private EnvDTE80.DTE2 _applicationObject;
        private EnvDTE.AddIn _addInInstance;

        /// <summary>
        /// Looks up a resource named from the host locale plus "Tools". Chinese uses the parent
        /// culture's name, which keeps the script or region part; other languages use only the
        /// two-letter code. Any failure, including an unknown LocaleID, falls back to "Tools".
        /// </summary>
        private string GetToolMenuName()
        {
            try
            {
                ResourceManager resourceManager = new ResourceManager("ThirdHand.CommandBar", Assembly.GetExecutingAssembly());
                CultureInfo cultureInfo = new CultureInfo(_applicationObject.LocaleID);

                string resourceName;
                if (cultureInfo.TwoLetterISOLanguageName == "zh")
                {
                    resourceName = cultureInfo.Parent.Name + "Tools";
                }
                else
                {
                    resourceName = cultureInfo.TwoLetterISOLanguageName + "Tools";
                }
                return resourceManager.GetString(resourceName);
            }
            catch
            {
                //We tried to find a localized version of the word Tools, but one was not found.
                // Default to the en-US word, which may work for the current culture.
                return "Tools";
            }
        }

        void Extensibility.IDTExtensibility2.OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        void Extensibility.IDTExtensibility2.OnBeginShutdown(ref Array custom)
        {
            if (_theListener != null)
            {
                _theListener.Unload();
                _theListener = null;
            }
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
        /// <param term='Application'>Root object of the host application.</param>
        /// <param term='ConnectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='AddInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />		
        void Extensibility.IDTExtensibility2.OnConnection(object Application, Extensibility.ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            _applicationObject = (DTE2)Application;
            _addInInstance = (AddIn)AddInInst;

            // Only startup and after-startup loads create the command and start listening; other
            // connect modes leave _theListener null.
            switch (ConnectMode)
            {
                case Extensibility.ext_ConnectMode.ext_cm_AfterStartup:
                case Extensibility.ext_ConnectMode.ext_cm_Startup:
                    Commands2 commands = (Commands2)_applicationObject.Commands;
                    CommandBarPopup commandBarPopup = GetToolsMenu();

                    try
                    {
                        IconUtils.AddCommandWithicon(commands, commandBarPopup,
                                    "ThirdHand", global::ThirdHand.Properties.Resources.MenuText,
                                    global::ThirdHand.Properties.Resources.MenuDescription,
                                    global::ThirdHand.Properties.Resources.ThirdHandBitmap,
                                    _addInInstance);
                    }
                    catch (System.ArgumentException)
                    {
                        //If we are here, then the exception is probably because a command with that name
                        //  already exists. If so there is no need to recreate the command and we can 
                        //  safely ignore the exception.
                    }

                    // The listener is created even when adding the command threw
                    // ArgumentException, because that exception is caught above and execution
                    // continues.
                    _theListener = new ThirdHandSpeechListener(_applicationObject);
                    _theListener.Load();
                    _theListener.Listen();

                    break;
            }
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
        /// <param term='RemoveMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        void Extensibility.IDTExtensibility2.OnDisconnection(Extensibility.ext_DisconnectMode RemoveMode, ref Array custom)
        {
            // Stops listening before the command is removed, so no speech event runs during
            // teardown.
            if (_theListener != null)
            {
                _theListener.Unload();
                _theListener = null;
            }

            Commands2 commands = (Commands2)_applicationObject.Commands;
            foreach (Command comd in commands)
            {
                // The full name is the ProgID prefix plus the short name "ThirdHand" given when
                // the command was added; only the first match is deleted.
                if (comd.Name == "ThirdHand.Connect.ThirdHand")
                {
                    comd.Delete();
                    break;
                }
            }
        }

        void Extensibility.IDTExtensibility2.OnStartupComplete(ref Array custom)
        {
        }

        void IDTCommandTarget.Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
        {
            // Handled stays false for any other command or option, so the host keeps routing it.
            Handled = false;
            if (ExecuteOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                if (CmdName == "ThirdHand.Connect.ThirdHand")
                {
                    ConfigureCommandsForm configureCommandsForm = new ConfigureCommandsForm();

                    // Only OK reloads the listener and listens again, so bindings saved from the dialog take effect.
                    // Cancel keeps the current grammar. This assumes the add-in connected through
                    // a startup mode, because otherwise _theListener is null.
                    if (configureCommandsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                            _theListener.Unload();
                            _theListener.Load();
                            _theListener.Listen();
                        
                    }
                    configureCommandsForm.Dispose();

                    Handled = true;
                    return;
                }
            }
        }

        void IDTCommandTarget.QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
        {
            // Only answers status queries that ask for no text; the status for other queries is
            // left as the host set it.
            if (NeededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                if (CmdName == "ThirdHand.Connect.ThirdHand")
                {
                    StatusOption = vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
                }
		    }
        }
    }
}
