// Stand-in for Visual Studio, the host that loads the ThirdHand add-in. It loads the class that the
// .AddIn file beside it names and plays the host's part through the real interop interfaces, each
// object a Fake that answers only the members the add-in calls. It reads lines from standard input:
// "say <words>" is heard by the speech stand-in, "load" loads the add-in again (as the Add-in
// Manager does), any other line is a command name run as in the Command Window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Speech.Recognition;
using System.Xml.Linq;
using EnvDTE;
using Extensibility;
using Members = System.Collections.Generic.Dictionary<string, System.Func<object[], object>>;

namespace VisualStudio
{
    /// <summary>
    /// An object of any interop interface, answering the members it is given by name; any other
    /// member fails with its name.
    /// </summary>
    public class Fake : RealProxy, IRemotingTypeInfo
    {
        private readonly Members _members;

        private Fake(Members members)
            : base(typeof(MarshalByRefObject))
        {
            _members = members;
        }

        public static object Of(Members members)
        {
            return new Fake(members).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return true;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            Func<object[], object> member;
            if (!_members.TryGetValue(call.MethodName, out member))
                return new ReturnMessage(new NotImplementedException("The host stand-in has no " + call.MethodName), call);
            try
            {
                object[] args = call.Args;
                object result = member(args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (Exception caught)
            {
                return new ReturnMessage(caught, call);
            }
        }
    }

    public class Host
    {
        private static readonly string[] BuiltInCommands =
        {
            "Build.BuildSolution", "File.SaveAll", "Edit.Undo", "Edit.Redo", "Edit.CommentSelection",
            "Edit.UncommentSelection", "Edit.FormatDocument", "Edit.Copy", "Edit.Paste"
        };

        public readonly List<string> Log = new List<string>();
        // Command names, each with the button text of an add-in's command, null for a built-in one.
        private readonly Dictionary<string, string> _commands = BuiltInCommands.ToDictionary(name => name, name => (string)null);
        private readonly List<string> _toolsButtons = new List<string> { "External Tools...", "Options..." };
        private readonly object _application;
        private object _addIn;
        private string _progId;

        public Host(int localeId, string toolsMenuName)
        {
            object toolsBar = Fake.Of(new Members());
            object toolsPopup = Fake.Of(new Members { { "get_CommandBar", a => toolsBar } });
            object menuBarControls = Fake.Of(new Members
            {
                { "get_Item", a => Equals(a[0], toolsMenuName) ? toolsPopup : Fail("The MenuBar has no control " + a[0]) }
            });
            object menuBar = Fake.Of(new Members { { "get_Controls", a => menuBarControls } });
            object commandBars = Fake.Of(new Members
            {
                { "get_Item", a => Equals(a[0], "MenuBar") ? menuBar : Fail("No command bar " + a[0]) }
            });
            object commands = Fake.Of(new Members
            {
                { "AddNamedCommand2", a => AddNamedCommand((string)a[1], (string)a[2]) },
                { "GetEnumerator", a => _commands.Keys.ToList().Select(CommandObject).GetEnumerator() }
            });
            object statusBar = Fake.Of(new Members
            {
                { "set_Text", a => Print("status bar: " + a[0]) }
            });
            _application = Fake.Of(new Members
            {
                { "get_LocaleID", a => localeId },
                { "get_Commands", a => commands },
                { "get_CommandBars", a => commandBars },
                { "get_StatusBar", a => statusBar },
                { "ExecuteCommand", a => ExecuteCommand((string)a[0]) }
            });
        }

        private static object Fail(string message)
        {
            throw new ArgumentException(message);
        }

        private object Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
            return null;
        }

        private object AddNamedCommand(string name, string buttonText)
        {
            string fullName = _progId + "." + name;
            if (_commands.ContainsKey(fullName))
                Fail("A command named " + fullName + " already exists");
            _commands.Add(fullName, buttonText);
            Print("command added: " + fullName);
            return CommandObject(fullName);
        }

        private object CommandObject(string fullName)
        {
            return Fake.Of(new Members
            {
                { "get_Name", a => fullName },
                {
                    "Delete", a =>
                    {
                        _toolsButtons.Remove(_commands[fullName]);
                        _commands.Remove(fullName);
                        return Print("command deleted: " + fullName);
                    }
                },
                {
                    "AddControl", a =>
                    {
                        _toolsButtons.Insert((int)a[1] - 1, _commands[fullName]);
                        Print("Tools menu: " + string.Join(", ", _toolsButtons));
                        return Fake.Of(new Members());
                    }
                }
            });
        }

        /// <summary>
        /// Runs a command as Visual Studio does: an add-in's command is routed to the add-in's
        /// QueryStatus and Exec, a built-in one runs, and any other name throws.
        /// </summary>
        private object ExecuteCommand(string name)
        {
            string buttonText;
            if (!_commands.TryGetValue(name, out buttonText))
                throw new COMException("Command \"" + name + "\" is not valid.");
            if (buttonText != null)
            {
                IDTCommandTarget target = (IDTCommandTarget)_addIn;
                vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
                object commandText = null, variantIn = null, variantOut = null;
                bool handled = false;
                target.QueryStatus(name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref commandText);
                if ((status & vsCommandStatus.vsCommandStatusEnabled) == 0)
                    throw new COMException("Command \"" + name + "\" is not available.");
                target.Exec(name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref variantIn, ref variantOut, ref handled);
            }
            return Print("ran " + name);
        }

        /// <summary>Loads the add-in that the .AddIn file in the host's folder names.</summary>
        public void Load(ext_ConnectMode connectMode)
        {
            string addInFile = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.AddIn").First();
            XNamespace ns = "http://schemas.microsoft.com/AutomationExtensibility";
            XElement addInElement = XDocument.Load(addInFile).Root.Element(ns + "Addin");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(addInFile), addInElement.Element(ns + "Assembly").Value));
            _progId = addInElement.Element(ns + "FullClassName").Value;
            _addIn = assembly.CreateInstance(_progId);
            Array custom = new object[0];
            try
            {
                ((IDTExtensibility2)_addIn).OnConnection(_application, connectMode, Fake.Of(new Members()), ref custom);
            }
            catch (Exception caught)
            {
                Print("load failed: " + caught.Message);
            }
        }

        /// <summary>Takes one line of input: "say words", "load", or a command name.</summary>
        public void Run(string line)
        {
            if (line.StartsWith("say "))
                SpeechRecognizer.Hear(line.Substring(4));
            else if (line == "load")
                Load(ext_ConnectMode.ext_cm_AfterStartup);
            else if (line.Length > 0)
            {
                try
                {
                    ExecuteCommand(line);
                }
                catch (Exception caught)
                {
                    Print("error: " + caught.Message);
                }
            }
        }

        public void Shutdown()
        {
            Array custom = new object[0];
            ((IDTExtensibility2)_addIn).OnBeginShutdown(ref custom);
            ((IDTExtensibility2)_addIn).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        /// <summary>Arguments: the host's LocaleID (1033) and the name of its Tools menu (Tools).</summary>
        public static void Main(string[] args)
        {
            Host host = new Host(args.Length > 0 ? int.Parse(args[0]) : 1033, args.Length > 1 ? args[1] : "Tools");
            host.Load(ext_ConnectMode.ext_cm_Startup);
            string line;
            while ((line = Console.ReadLine()) != null)
                host.Run(line.Trim());
            host.Shutdown();
        }
    }
}
