using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Calromex.FSIF;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;

namespace navGuide.Tests
{
    /// <summary>
    /// What the test classes share: a temporary folder with a NavGuide store, shapefiles, private fields, buttons, dialogs.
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

        /// <summary>
        /// A closed square ring with its lower left corner at (x, y).
        /// </summary>
        internal static GeoPoint[] Square(double x, double y, double size, bool clockwise)
        {
            GeoPoint[] ring = { new GeoPoint(x, y), new GeoPoint(x + size, y), new GeoPoint(x + size, y + size), new GeoPoint(x, y + size), new GeoPoint(x, y) };
            if (clockwise)
                Array.Reverse(ring);
            return ring;
        }

        /// <summary>
        /// Writes file.shp/.shx and file.dbf: one object per entry of objects, each its parts (rings,
        /// a line or one point). The .dbf has one column, "NAME,TYPE,LENGTH,DECIMALS", with a value
        /// per object; without a column it is ID with 1, 2, ...
        /// </summary>
        internal static string Shapefile(string file, ShapeType type, string column, object[] values, params GeoPoint[][][] objects)
        {
            using (ShapefileWriter writer = new ShapefileWriter())
            {
                writer.Create(file, type);
                foreach (GeoPoint[][] parts in objects)
                {
                    writer.CreateObject();
                    for (int i = 0; i < parts.Length; i++)
                    {
                        if (i > 0)
                            writer.StartNewPart();
                        foreach (GeoPoint p in parts[i])
                            writer.AddPoint(p.X, p.Y);
                    }
                    writer.FinishObject();
                }
                writer.Finish();
            }
            string[] field = (column ?? "ID,N,10,0").Split(',');
            int length = int.Parse(field[2]);
            using (BinaryWriter dbf = new BinaryWriter(File.Create(file + ".dbf")))
            {
                dbf.Write(new byte[] { 3, 124, 1, 1 });
                dbf.Write(objects.Length);
                dbf.Write((ushort)65);
                dbf.Write((ushort)(1 + length));
                dbf.Write(new byte[20]);
                byte[] descriptor = new byte[32];
                Encoding.ASCII.GetBytes(field[0]).CopyTo(descriptor, 0);
                descriptor[11] = (byte)field[1][0];
                descriptor[16] = (byte)length;
                descriptor[17] = byte.Parse(field[3]);
                dbf.Write(descriptor);
                dbf.Write((byte)0x0D);
                for (int i = 0; i < objects.Length; i++)
                {
                    string text = Convert.ToString(values == null ? i + 1 : values[i]);
                    if (field[1] != "C")
                        text = text.PadLeft(length);
                    dbf.Write(Encoding.Default.GetBytes(" " + text).Concat(Enumerable.Repeat((byte)' ', length)).Take(1 + length).ToArray());
                }
                dbf.Write((byte)0x1A);
            }
            return file + ".shp";
        }

        /// <summary>
        /// The points of a shapefile of the given type, the first part of each object.
        /// </summary>
        internal static GeoPoint[] ReadPoints(string shapeFile, ShapeType shapeType)
        {
            List<GeoPoint> points = new List<GeoPoint>();
            using (ShapefileReader reader = new ShapefileReader())
            {
                Xunit.Assert.True(reader.Open(shapeFile));
                Xunit.Assert.Equal(shapeType, reader.GetShapeType());
                for (bool more = reader.MoveToFirstObject(); more; more = reader.MoveToNextObject())
                {
                    reader.ReadObjectHeader();
                    if (shapeType == ShapeType.Point)
                    {
                        points.Add(reader.ReadPoint());
                        continue;
                    }
                    GeoPoint[] part = new GeoPoint[reader.GetObjectPointsInPart(0)];
                    reader.ReadPointsOfPart(0, part, part.Length);
                    points.AddRange(part);
                }
            }
            return points.ToArray();
        }

        /// <summary>
        /// Runs edit in EditForm opened on the field of the store iio, as the data view's "Bearbeiten" opens it.
        /// </summary>
        internal static void Edit(string iio, string field, Action<EditForm> edit)
        {
            USBInfo.SetNGStoreFile(new FileInfo(iio));
            try
            {
                using (EditForm frm = new EditForm { FieldName = field, CurrentFieldList = new FieldList(new Form()) })
                {
                    frm.FieldChanged += (s, e) => { };
                    frm.Show();
                    edit(frm);
                    frm.CurrentFieldList.Close();
                }
            }
            finally
            {
                Forget();
            }
        }

        /// <summary>
        /// Writes an executable shell script at file that notes its arguments in file.ran; returns that path.
        /// </summary>
        internal static string Script(string file)
        {
            File.WriteAllText(file, "#!/bin/sh\necho \"$@\" > '" + file + ".ran'\n");
            BeforeStart();
            System.Diagnostics.Process.Start("chmod", "+x '" + file + "'").WaitForExit();
            return file + ".ran";
        }

        /// <summary>
        /// Called right before a process is started: pending finalizers have finished, so that none holds a
        /// lock (SQLite's, closing a connection) that the forked child then waits for in PROJ's fork handler.
        /// </summary>
        internal static void BeforeStart()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// The arguments that a script noted in ran, waiting up to ten seconds for them; null if it did not run.
        /// </summary>
        internal static string Ran(string ran)
        {
            for (int i = 0; i < 100 && !File.Exists(ran); i++)
                System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(100);
            return File.Exists(ran) ? File.ReadAllText(ran).Trim() : null;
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

        internal static readonly Action<Form> Yes = dialog => dialog.DialogResult = DialogResult.Yes;
        internal static readonly Action<Form> No = dialog => dialog.DialogResult = DialogResult.No;
        internal static readonly Action<Form> Ok = dialog => dialog.DialogResult = DialogResult.OK;

        /// <summary>
        /// Runs action; each modal dialog that it opens (not the wait dialog) gets the next answer,
        /// or is closed when there is none. Returns the texts of the message boxes among them.
        /// </summary>
        internal static List<string> Answering(Action action, params Action<Form>[] answers)
        {
            List<string> messages = new List<string>();
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            Form answered = null;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f.ControlBox);
                    if (dialog == null || dialog == answered)
                        return;
                    answered = dialog;
                    if (dialog.GetType().Name == "MessageBoxForm")
                        messages.Add(Get<string>(dialog, "msgbox_text"));
                    // outside the tick: an answer that opens a message box needs the timer again
                    dialog.BeginInvoke(queue.Count > 0 ? queue.Dequeue() : (Action<Form>)(f => f.Close()), dialog);
                };
                timer.Start();
                action();
            }
            return messages;
        }

        /// <summary>
        /// The answer to an open or save file dialog: the file, typed in, with the filter at filterIndex (from 1).
        /// </summary>
        internal static Action<Form> ChooseFile(string file, int filterIndex)
        {
            return form =>
            {
                object dialog = Get<object>(form, "owner");
                Func<string, object> field = name => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((ComboBox)field("fileTypeComboBox")).SelectedIndex = filterIndex - 1;
                ((ComboBox)field("fileNameComboBox")).Text = file;
                ((Button)field("openSaveButton")).PerformClick();
            };
        }
    }
}
