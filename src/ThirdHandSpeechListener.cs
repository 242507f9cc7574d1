/*
 * Maps recognized speech to IDE commands. Load reads the word-to-command bindings from storage.
 * Listen then builds a grammar that accepts exactly one of those spoken words and attaches it to a
 * speech recognizer. Each recognition runs every binding whose word matches. Ignore detaches the
 * grammar, while Unload and Dispose release the recognizer.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Speech.Recognition;
using EnvDTE80;

namespace ThirdHand
{
    public sealed class ThirdHandSpeechListener : IDisposable
    {        
        private DTE2 theApplication;
        private ThirdHandCommandBindingList _commands;
        private SpeechRecognizer _recognizer;
        private Grammar _grammar;

        public ThirdHandSpeechListener(DTE2 application)
        {
            theApplication = application;
        }

        public void Load()
        {
           _commands = ThirdHandCommandBindingList.LoadFromStorage();
        }
        
        /// <summary>
        /// Matching ignores case under the current culture, so every binding with that word runs,
        /// in list order. A failing command only shows its message on the status bar, and the
        /// remaining matches still run.
        /// </summary>
        void GrammarSpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            foreach (var command in
                from thc in _commands
                where string.Compare(thc.SpokenWord, e.Result.Text, true, CultureInfo.CurrentCulture) == 0
                select thc)
            {
                try
                {
                    theApplication.ExecuteCommand(command.Command, string.Empty);
                }
                catch (Exception caught)
                {
                    this.theApplication.StatusBar.Text = caught.Message;
                }
            }
        }
        
        public void Listen()
        {
            // Needs Load to have run first. The grammar recognizes a single utterance equal to one
            // of the bound spoken words.
            var commands = new Choices((from thc in this._commands
                                        select thc.SpokenWord).ToArray());
            var grammarBuilder = new GrammarBuilder();
            grammarBuilder.Append(commands);
            _grammar = new Grammar(grammarBuilder);
            _grammar.SpeechRecognized += GrammarSpeechRecognized;
            _recognizer = new SpeechRecognizer();
            _recognizer.LoadGrammar(_grammar);
            _recognizer.Enabled = true;
            _recognizer.PauseRecognizerOnRecognition = true;
        }

        public void Ignore()
        {
            // Ignore can run before Listen, when no grammar exists yet, and again after an
            // earlier Ignore, when the grammar is already unloaded.
            if(_grammar != null)
            {
                _recognizer.UnloadGrammar(_grammar);
                _grammar = null;
            }
        }

        public void Unload()
        {
            // Unload assumes Listen has already run; Ignore skips a grammar it already unloaded.
            Ignore();
            _recognizer.Dispose();
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the recognizer if Listen created one, without unloading the grammar first.
        /// </summary>
        public void Dispose()
        {
            if (_recognizer != null) _recognizer.Dispose();
        }

        #endregion
    }
}
