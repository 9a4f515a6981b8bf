using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calromex.FSIF;
using navGuideDesktopV2.HelpClasses;

namespace navGuide.Tests
{
    /// <summary>
    /// What the test classes share: a temporary folder with a NavGuide store, private fields, buttons, message boxes.
    /// </summary>
    internal static class TestStore
    {
        /// <summary>
        /// Creates a new folder under the temp path, named prefix and a GUID.
        /// </summary>
        internal static string NewFolder(string prefix)
        {
            string dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Creates an empty FSIF container in dir; returns the path of its .iio.
        /// </summary>
        internal static string Create(string dir, string name)
        {
            new FSIFFilesystem(Path.Combine(dir, name), FSIFFilesystem.StartFlags.FS_RW).Close();
            return Path.Combine(dir, name + ".iio");
        }

        /// <summary>
        /// Forgets the chosen store and the remembered .iio file.
        /// </summary>
        internal static void Forget()
        {
            USBInfo.SetNGStoreFile(null);
            navGuideDesktopV2.Properties.Settings.Default.IIOFile = string.Empty;
            navGuideDesktopV2.Properties.Settings.Default.Save();
        }

        internal static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static void Click(Form form, string button)
        {
            object item = form.Controls.Find(button, true).Cast<object>().FirstOrDefault() ?? Get<ToolStripButton>(form, button);
            if (item is Button)
                ((Button)item).PerformClick();
            else
                ((ToolStripButton)item).PerformClick();
        }

        /// <summary>
        /// Runs action and closes the message box it shows; returns the box's caption and text (both null if none).
        /// </summary>
        internal static string[] CloseMessage(Action action)
        {
            string[] shown = { null, null };
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        shown = new[] { box.Text, Get<string>(box, "msgbox_text") };
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }
}
