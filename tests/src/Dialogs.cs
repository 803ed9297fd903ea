using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace RalviLor.Tests
{
    /// <summary>
    /// Runs work on another thread while this (UI) thread pumps messages, answering every modal
    /// dialog that comes up: Yes/OK, or a file name typed into a save dialog. Records the texts the
    /// dialogs showed.
    /// </summary>
    internal class Dialogs
    {
        internal readonly System.Collections.Generic.List<string> Seen = new System.Collections.Generic.List<string>();
        internal string SaveAs;
        /// <summary>
        /// Gets each modal form first; true when it has dealt with it.
        /// </summary>
        internal Func<Form, bool> Own;

        /// <summary>
        /// p_bHere: the work is a click on this thread whose dialogs the timer answers.
        /// </summary>
        internal void Run(Action p_Work, bool p_bHere = false, int p_iSeconds = 120)
        {
            Exception objError = null;
            Thread objThread = new Thread(() => { try { p_Work(); } catch (Exception e) { objError = e; } });
            System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer { Interval = 200 };
            objTimer.Tick += delegate { Answer(); };
            objTimer.Start();
            if (p_bHere)
            {
                p_Work();
                objTimer.Stop();
                return;
            }
            objThread.Start();
            DateTime dtEnd = DateTime.Now.AddSeconds(p_iSeconds);
            while (objThread.IsAlive && DateTime.Now < dtEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
            objTimer.Stop();
            if (objError != null) throw objError;
        }

        internal void Answer()
        {
            foreach (Form objForm in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                Control[] all = Descendants(objForm);
                System.Reflection.FieldInfo objText = objForm.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Seen.Add(objForm.Text + ": " + (objText != null ? objText.GetValue(objForm) : string.Join(" ", all.OfType<Label>().Select(l => l.Text))));
                if (Own != null && Own(objForm)) continue;
                ComboBox objName = all.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (SaveAs != null && objName != null)
                {
                    objName.Text = SaveAs;
                    all.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    continue;
                }
                Button objYes = all.OfType<Button>().FirstOrDefault(b => b.Text == "Yes" || b.Text == "OK");
                if (objYes != null) objYes.PerformClick(); else objForm.Close();
            }
        }

        private static Control[] Descendants(Control p_objControl)
        {
            return p_objControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c))).ToArray();
        }
    }
}
