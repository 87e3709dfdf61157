/*
 * Shared helpers for the UI tests; the assembly attribute runs tests one at a time because they
 * share Application.OpenForms and the UI message loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InterfaceShared.Tests
{
    /// <summary>
    /// Answers the message boxes that an action shows, from a WinForms Timer, and returns their
    /// texts in order.
    /// </summary>
    public static class MessageBoxes
    {
        /// <summary>
        /// The tick runs on the UI thread while the action's modal box pumps messages, so it can
        /// read each box's text and close it with the chosen answer.
        /// </summary>
        public static List<string> Answer(Action action, DialogResult answer = DialogResult.OK)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Message boxes are recognised by the type name of their form, and their text
                    // is read from a private field by reflection.
                    if (form.GetType().Name != "MessageBoxForm")
                        continue;
                    var field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    texts.Add((string)field.GetValue(form));
                    form.DialogResult = answer;
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopping in finally keeps a throwing action from leaving a timer that would
                // close boxes in later tests.
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }
    }
}
