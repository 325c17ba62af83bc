/*
 * Listens for spoken commands and dispatches them on the UI thread. Start loads four built-in
 * phrases, recognizes continuously and applies queued supports. AddSupport extends the live
 * grammar after Start, or queues the support before it. Recognized text triggers a built-in action
 * and every support listing that phrase.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using System.Speech.Synthesis;
using System.Speech.Recognition;


namespace OblaVik.Services
{
    public class SpeechService
    {
        private static SpeechRecognitionEngine Engine = null;

        private static string[] str_choises = new [] { "exit program", "close program", "tray program", "open settings"};
        private static Choices choises = new Choices(str_choises);
        private static Grammar grammar = new Grammar(choises);
        
        private static bool _hasStarted = false;
        public static bool HasStarted { get { return _hasStarted; } set { _hasStarted = value; } }

        private static List<SpeechSupported> Supported = new List<SpeechSupported>();

        private static List<SpeechSupported> WillSupported = new List<SpeechSupported>(); //supported to start

        public static void Start()
        {
            // Restarting after Stop disposes the previous engine, which Stop leaves alive.
            if (Engine != null) Engine.Dispose();
            Engine = new SpeechRecognitionEngine();
            Engine.SetInputToDefaultAudioDevice();
            Engine.LoadGrammar(grammar);
            // The engine raises this on a worker thread; windows and view models are used on the UI thread.
            Engine.SpeechRecognized += (s, e) => Application.Current.Dispatcher.Invoke(() => engine_SpeechRecognized(s, e));
            Engine.RecognizeAsync(RecognizeMode.Multiple);
            HasStarted = true;

            // The queue is never cleared; the Contains check keeps a restart from adding a support
            // twice.
            if(WillSupported.Count > 0)
            {
                foreach (var w in WillSupported)
                {
                    if (!Supported.Contains(w))
                    {
                        AddSupport(w);
                    }
                }
            }
        }
                
        public static void AddSupport(SpeechSupported _supported)
        {
            if (HasStarted)
            {
                Supported.Add(_supported);

                // Actions join the shared Choices, so the rebuilt grammar holds the built-in
                // phrases plus every action added so far; reloading lets the running engine hear
                // them.
                foreach (var item in _supported.Actions)
                {
                    choises.Add(new[] { item });
                }

                grammar = new Grammar(choises);

                Engine.UnloadAllGrammars();
                Engine.LoadGrammar(grammar);
            }
            else
            {
                WillSupported.Add(_supported);
            }
        }

        private static void engine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            // Only results of two or more words are handled, so a one-word action such as "play"
            // never reaches its support.
            if (e.Result.Words.Count > 1)
            {
                if (e.Result.Text.Equals(str_choises[0]) || e.Result.Text.Equals(str_choises[1]))
                {
                    Application.Current.MainWindow.Close();
                }
                else if (e.Result.Text.Equals(str_choises[2]))
                {
                    OblaVik.Controls.UserControls.AppMenu.ToTray();
                }
                else if (e.Result.Text.Equals(str_choises[3]))
                {
                    OblaVik.ViewModels.SettingsViewModel.OpenSettings();
                }
                foreach (var support in Supported)
                {
                    if (support.Actions.Contains(e.Result.Text))
                    {
                        // Passes the phrase's position in that support's Actions: "next" in
                        // {"stop", "next"} gives 1.
                        support.OnRecognize(Array.IndexOf(support.Actions, e.Result.Text));
                    }
                }
            }
        }

        public static void Stop()
        {
            // Only recognition stops; AddSupport calls made after this are queued for the next
            // Start.
            Engine.RecognizeAsyncStop();
            HasStarted = false;
        }
    }

}
