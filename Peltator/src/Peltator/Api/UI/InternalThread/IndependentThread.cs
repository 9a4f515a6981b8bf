using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Peltator.Api.UI.InternalThread
{
    /// <summary>
    /// Führt eine Aufgabe in einem eigenen Thread aus und zeigt solange einen modalen
    /// Wartedialog über dem Elternfenster. Start kehrt erst zurück, wenn die Aufgabe fertig ist.
    /// </summary>
    public class IndependentThread
    {
        /// <summary>
        /// Aussehen des Wartedialogs.
        /// </summary>
        public enum DialogProperty
        {
            wait,
            Bar,
            Kartenobjekt_holen,
            baseForm
        }

        private Form m_Parent;
        private DialogProperty m_Property;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="parent">Elternfenster des Wartedialogs</param>
        /// <param name="property">Aussehen des Wartedialogs</param>
        public IndependentThread(Form parent, DialogProperty property)
        {
            m_Parent = parent;
            m_Property = property;
        }

        /// <summary>
        /// Führt die Aufgabe aus und wartet auf ihr Ende; eine Ausnahme der Aufgabe wird hier
        /// weitergeworfen.
        /// </summary>
        /// <param name="action">Aufgabe</param>
        public void Start(Action action)
        {
            Exception fehler = null;
            bool fertig = false;
            using (Form dialog = CreateDialog())
            {
                // Der Dialog lässt sich nicht schließen, solange die Aufgabe läuft.
                dialog.FormClosing += (s, e) => e.Cancel = !fertig;
                dialog.Shown += (s, e) =>
                {
                    Thread worker = new Thread(() =>
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception ex)
                        {
                            fehler = ex;
                        }
                        dialog.BeginInvoke(new MethodInvoker(() =>
                        {
                            fertig = true;
                            dialog.Close();
                        }));
                    });
                    worker.IsBackground = true;
                    worker.SetApartmentState(ApartmentState.STA);
                    worker.Start();
                };
                dialog.ShowDialog(m_Parent);
            }
            if (fehler != null)
                ExceptionDispatchInfo.Capture(fehler).Throw();
        }

        private Form CreateDialog()
        {
            Form dialog = new Form();
            dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            dialog.ControlBox = false;
            dialog.ShowInTaskbar = false;
            dialog.StartPosition = m_Parent != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            dialog.ClientSize = new Size(300, 70);
            dialog.Text = m_Parent != null ? m_Parent.Text : string.Empty;

            Label text = new Label();
            text.SetBounds(12, 10, 276, 20);
            switch (m_Property)
            {
                case DialogProperty.Kartenobjekt_holen:
                    text.Text = "Kartenobjekte werden geholt ...";
                    break;
                case DialogProperty.Bar:
                    text.Text = "Daten werden verarbeitet ...";
                    break;
                default:
                    text.Text = "Bitte warten ...";
                    break;
            }
            dialog.Controls.Add(text);

            // Der einfache Wartedialog zeigt nur den Text, die übrigen zusätzlich einen laufenden Balken.
            if (m_Property != DialogProperty.wait)
            {
                ProgressBar bar = new ProgressBar();
                bar.SetBounds(12, 38, 276, 20);
                bar.Style = ProgressBarStyle.Marquee;
                dialog.Controls.Add(bar);
            }
            return dialog;
        }
    }
}
