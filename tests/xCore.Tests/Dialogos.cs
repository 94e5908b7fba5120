using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace xCore.Tests
{
    /// <summary>
    /// Answers the message boxes that open on this thread, in order, with the given buttons, and keeps
    /// their texts. A WinForms timer does it, so it works inside the modal loop of MessageBox.Show.
    /// </summary>
    public sealed class Dialogos : IDisposable
    {
        private readonly Queue<DialogResult> respuestas;
        private readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Textos = new List<string>();

        /// <summary>The file that an open-file dialog gets, typed into its name box and opened.</summary>
        public string Fichero;

        public Dialogos(params DialogResult[] respuestas_)
        {
            respuestas = new Queue<DialogResult>(respuestas_);
            timer.Tick += Responder;
            timer.Start();
        }

        private void Responder(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.GetType().Name == "DialogForm" && f.Visible && Fichero != null)
                {
                    f.Controls.OfType<ComboBox>().Last(x => x.GetType() == typeof(ComboBox)).Text = Fichero;
                    f.Controls.OfType<Button>().Single(x => x.Text == "Open").PerformClick();
                    continue;
                }
                if (f.GetType().Name != "MessageBoxForm" || !f.Visible) continue;
                FieldInfo texto = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Textos.Add(texto != null ? (string)texto.GetValue(f) : f.Text);
                DialogResult r = respuestas.Count > 0 ? respuestas.Dequeue() : DialogResult.Cancel;
                Button b = f.Controls.OfType<Button>().FirstOrDefault(x => x.DialogResult == r);
                if (b != null) b.PerformClick(); else { f.DialogResult = r; f.Close(); }
            }
        }

        /// <summary>Clicks a button of a shown form, first selecting the tab page that holds it.</summary>
        public static void Pulsar(Form form, string boton)
        {
            Control c = form.Controls.Find(boton, true).Single();
            for (Control p = c.Parent; p != null; p = p.Parent)
                if (p is TabPage tab) ((TabControl)tab.Parent).SelectedTab = tab;
            Application.DoEvents();
            ((Button)c).PerformClick();
        }

        public static void Escribir(Form form, string caja, string texto) => form.Controls.Find(caja, true).Single().Text = texto;

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
