// Stand-in for System.Speech.Recognition and the Windows shared speech recognizer: only the members
// that ThirdHand calls. SpeechRecognizer.Hear stands for the microphone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Speech.Recognition
{
    /// <summary>
    /// Only the phrases are kept: several Choices appended to one builder add up to a single flat
    /// list, with no sequence or nesting, unlike a real GrammarBuilder, which joins appended
    /// elements one after another.
    /// </summary>
    public class Choices
    {
        internal readonly string[] Phrases;

        public Choices(params string[] phrases)
        {
            Phrases = phrases;
        }
    }

    public class GrammarBuilder
    {
        internal readonly List<string> Phrases = new List<string>();

        public void Append(Choices alternateChoices)
        {
            Phrases.AddRange(alternateChoices.Phrases);
        }
    }

    public class Grammar
    {
        internal readonly string[] Phrases;

        public Grammar(GrammarBuilder builder)
        {
            Phrases = builder.Phrases.ToArray();
        }

        public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;

        internal void Recognize(string phrase)
        {
            string text = Phrases.FirstOrDefault(p => string.Equals(p, phrase, StringComparison.OrdinalIgnoreCase));
            if (text != null && SpeechRecognized != null)
                SpeechRecognized(this, new SpeechRecognizedEventArgs(new RecognitionResult(text)));
        }
    }

    public class RecognitionResult
    {
        internal RecognitionResult(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public class SpeechRecognizedEventArgs : EventArgs
    {
        internal SpeechRecognizedEventArgs(RecognitionResult result)
        {
            Result = result;
        }

        public RecognitionResult Result { get; private set; }
    }

    public class SpeechRecognizer : IDisposable
    {
        // The shared recognizer's clients: every recognizer not yet disposed.
        private static readonly List<SpeechRecognizer> Open = new List<SpeechRecognizer>();
        private readonly List<Grammar> _grammars = new List<Grammar>();

        public SpeechRecognizer()
        {
            Open.Add(this);
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// This stub only stores the value; the real recognizer, when it is true, pauses
        /// recognition while the SpeechRecognized handlers for a result run.
        /// </summary>
        public bool PauseRecognizerOnRecognition { get; set; }

        public void LoadGrammar(Grammar grammar)
        {
            _grammars.Add(grammar);
        }

        public void UnloadGrammar(Grammar grammar)
        {
            if (!_grammars.Remove(grammar))
                throw new InvalidOperationException("The grammar is not loaded.");
        }

        public void Dispose()
        {
            Open.Remove(this);
        }

        /// <summary>The microphone: each enabled recognizer hears the phrase on each loaded grammar.</summary>
        public static void Hear(string phrase)
        {
            foreach (SpeechRecognizer recognizer in Open.Where(r => r.Enabled).ToList())
                foreach (Grammar grammar in recognizer._grammars.ToList())
                    grammar.Recognize(phrase);
        }
    }
}
