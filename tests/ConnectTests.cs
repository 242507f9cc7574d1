using System;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;
using VisualStudio;
using Xunit;

namespace ThirdHand.Tests
{
    /// <summary>What the add-in does, through Connect as the Visual Studio stand-in loads it.</summary>
    public class ConnectTests : IDisposable
    {
        /// <summary>
        /// The host builds the full name from the .AddIn file's class name, a dot and the name the
        /// add-in registers.
        /// </summary>
        private const string ThirdHandCommand = "ThirdHand.Connect.ThirdHand";
        /// <summary>
        /// A test may replace this host, as the German test does; Dispose then shuts down the
        /// replacement.
        /// </summary>
        private Host _host = new Host(1033, "Tools");

        public ConnectTests()
        {
            StorageTests.Fresh();
        }

        public void Dispose()
        {
            _host.Shutdown();
        }

        /// <summary>Under Mono the first load stops at the button's picture; loading again listens.</summary>
        private void Connect()
        {
            _host.Load(ext_ConnectMode.ext_cm_Startup);
            // Host.Run loads with ext_cm_AfterStartup, not ext_cm_Startup.
            _host.Run("load");
        }

        private string Say(string words)
        {
            // The log length before the phrase is kept so that only the new lines are returned.
            int before = _host.Log.Count;
            _host.Run("say " + words);
            return string.Join("|", _host.Log.Skip(before));
        }

        [Fact]
        public void ConnectRegistersTheCommandFirstOnToolsAndTheReloadListens()
        {
            _host.Load(ext_ConnectMode.ext_cm_Startup);
            // The command is registered and its button is inserted at position 1, ahead of the
            // host's two buttons, before the load fails under Mono; because of that failure
            // "build" is not heard until the reload.
            Assert.Equal(new[]
            {
                "command added: " + ThirdHandCommand,
                "Tools menu: ThirdHand..., External Tools..., Options...",
                "load failed: COM/ActiveX support is not implemented"
            }, _host.Log);
            Assert.Equal("", Say("build"));
            _host.Run("load");
            Assert.Equal("ran Build.BuildSolution", Say("build"));
        }

        [Fact]
        public void AnotherConnectModeDoesNothing()
        {
            // In command-line mode nothing is registered and nothing listens, so even a spoken
            // word leaves the log empty.
            _host.Load(ext_ConnectMode.ext_cm_CommandLine);
            Say("build");
            Assert.Empty(_host.Log);
        }

        [Fact]
        public void AHostInGermanGetsTheButtonOnItsExtrasMenu()
        {
            // The host finds its Tools popup only under the name "Extras", so the button appears
            // only if the add-in asks for the menu by the name for LocaleID 1031.
            _host = new Host(1031, "Extras");
            _host.Load(ext_ConnectMode.ext_cm_Startup);
            Assert.Contains("Tools menu: ThirdHand..., External Tools..., Options...", _host.Log);
        }

        [Fact]
        public void ASavedWordSaidInAnotherCaseRunsItsCommand()
        {
            Connect();
            Assert.Equal("ran Edit.CommentSelection", Say("Comment"));
        }

        [Fact]
        public void EveryBindingOfAWordRunsInOrderAndAFailingOneGoesToTheStatusBar()
        {
            new ThirdHandCommandBindingList
            {
                new ThirdHandCommand { SpokenWord = "go", Command = "File.SaveAll" },
                new ThirdHandCommand { SpokenWord = "go", Command = "Edit.Missing" },
                new ThirdHandCommand { SpokenWord = "go", Command = "Build.BuildSolution" }
            }.SaveToStorage();
            Connect();
            // Edit.Missing is no host command, so ExecuteCommand throws "is not valid"; its
            // message goes to the status bar and the third binding still runs.
            Assert.Equal("ran File.SaveAll|status bar: Command \"Edit.Missing\" is not valid.|ran Build.BuildSolution", Say("go"));
        }

        private void RunThirdHandCommandAndClick(string buttonName)
        {
            Connect();
            // The action is registered before the command opens the dialog, and it runs once the
            // dialog's modal loop is idle.
            StorageTests.WhenShown(form =>
            {
                DataGridView grid = StorageTests.Find<DataGridView>(form, "commandsGridView");
                ((ThirdHandCommandBindingList)grid.DataSource).Add(new ThirdHandCommand { SpokenWord = "copy", Command = "Edit.Copy" });
                StorageTests.Find<Button>(form, buttonName).PerformClick();
            });
            // The host routes this command through QueryStatus and Exec; Run returns only after
            // the clicked button, which has a DialogResult, closes the dialog.
            _host.Run(ThirdHandCommand);
            // The "ran" line is printed only after Exec returns, so it is the last line in the
            // log.
            Assert.Equal("ran " + ThirdHandCommand, _host.Log.Last());
        }

        [Fact]
        public void OkInTheDialogMakesANewBindingHeard()
        {
            RunThirdHandCommandAndClick("okButton");
            Assert.Equal("ran Edit.Copy", Say("copy"));
        }

        [Fact]
        public void CancelInTheDialogKeepsTheOldWords()
        {
            RunThirdHandCommandAndClick("cancelButton");
            // After Cancel the added "copy" binding is not heard, and the old binding still is.
            Assert.Equal("", Say("copy"));
            Assert.Equal("ran Build.BuildSolution", Say("build"));
        }

        [Fact]
        public void DisconnectDeletesTheCommandAndStopsListening()
        {
            Connect();
            _host.Shutdown();
            // OnDisconnection deletes the command; in the host, Delete also removes its button
            // from the Tools menu.
            Assert.Equal("command deleted: " + ThirdHandCommand, _host.Log.Last());
            // Once disconnected, even a default word reaches no handler.
            Assert.Equal("", Say("build"));
        }
    }

    public class ListenerTests
    {
        [Fact]
        public void IgnoringTwiceStopsTheWordsAndUnloadStillWorks()
        {
            // No host is given, so a word heard after Ignore would throw.
            StorageTests.Fresh();
            ThirdHandSpeechListener listener = new ThirdHandSpeechListener(null);
            listener.Load();
            listener.Listen();
            listener.Ignore();
            // A second Ignore in a row must not throw.
            listener.Ignore();
            System.Speech.Recognition.SpeechRecognizer.Hear("build");
            // Unload is still expected to succeed after the grammar has been ignored twice.
            listener.Unload();
        }
    }

    public class StatusTests
    {
        [Fact]
        public void QueryStatusEnablesTheThirdHandCommandAndLeavesAnotherAlone()
        {
            // The Connect is never connected, so QueryStatus must work before OnConnection.
            IDTCommandTarget target = new Connect();
            object text = null;
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            target.QueryStatus("Edit.Copy", vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            // For a command that is not its own, the add-in leaves the status as it came in.
            Assert.Equal(vsCommandStatus.vsCommandStatusUnsupported, status);
            target.QueryStatus("ThirdHand.Connect.ThirdHand", vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            // The host's ExecuteCommand calls Exec only when the Enabled bit is set.
            Assert.Equal(vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported, status);
        }
    }
}
