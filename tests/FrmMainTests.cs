/*
 * Checks the main window on decoded scans and supplies helpers shared by the other UI tests.
 * InArbeitsordner runs code in a fresh folder holding DataMatrix.ini as the current directory.
 * MitHauptfenster first lets a test write config there, then opens frmMain and closes it after the
 * checks. Control finds a control by name anywhere in a form's tree. The last test checks that
 * ControlInvoker drops calls made before the control has a window handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DMCConfig;
using GaltaTia;
using Xunit;

namespace Bralavio.Tests
{
    public class FrmMainTests
    {
        /// <summary>
        /// Runs the action in a new working folder holding the shipped DataMatrix.ini.
        /// </summary>
        internal static void InArbeitsordner(Action<string> action)
        {
            // A new GUID-named folder per call keeps config files written by earlier tests from
            // being picked up.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataMatrix.ini"), Path.Combine(dir, "DataMatrix.ini"));
            string old = Environment.CurrentDirectory;
            // The program reads and writes its files relative to the current directory;
            // ScannedCodeIsShownDecoded expects V4_config.cfg and DeviceConfig.device here.
            Environment.CurrentDirectory = dir;
            // The finally block restores the old directory even when an assertion throws, so later
            // tests do not run in this folder.
            try { action(dir); }
            finally { Environment.CurrentDirectory = old; }
        }

        internal static void MitHauptfenster(Action<string> vorbereiten, Action<frmMain, string> prüfen)
        {
            InArbeitsordner(dir =>
            {
                // This runs before frmMain is created, so a config written here is what the window
                // loads at start.
                vorbereiten(dir);
                using (frmMain frm = new frmMain())
                {
                    frm.Show();
                    Application.DoEvents();
                    try { prüfen(frm, dir); }
                    finally { frm.Close(); }
                }
            });
        }

        /// <summary>
        /// Throws IndexOutOfRangeException if no control has that name, and InvalidCastException if
        /// it is not of type T.
        /// </summary>
        internal static T Control<T>(Form frm, string name) where T : Control => (T)frm.Controls.Find(name, true)[0];

        [Fact]
        public void ScannedCodeIsShownDecoded()
        {
            MitHauptfenster(dir => { }, (frm, dir) =>
            {
                Assert.True(File.Exists(Path.Combine(dir, "V4_config.cfg")));
                Assert.True(File.Exists(Path.Combine(dir, "DeviceConfig.device")));
                // The first status bar item is expected to show the full path of the ini in use.
                Assert.StartsWith(Path.Combine(dir, "DataMatrix.ini"), Control<StatusStrip>(frm, "stsStatus").Items[0].Text);
                // The code is handed straight to ScanAuswerten, so no scanner is needed to reach
                // the decoded list.
                frm.ScanAuswerten(new object[] { DataMatrixIniTests.Hex(DataMatrixIniTests.Beispiel) });
                Assert.Contains("Trackingcode  : 12 34 56 78 9A BC", Control<ListBox>(frm, "lstAusgabe").Items.Cast<string>());
            });
        }

        [Fact]
        public void TableShowsDecodedLines()
        {
            MitHauptfenster(dir =>
            {
                Config cfg = new Config();
                cfg.Default();
                // "Y" turns on the table view, which shows each decoded line as a description and
                // data pair.
                cfg.Bedienung.ZeigeTabelle = "Y";
                cfg.Write(cfg);
            }, (frm, dir) =>
            {
                frm.ScanAuswerten(new object[] { DataMatrixIniTests.Hex(DataMatrixIniTests.Beispiel) });
                DataGridView dgv = Control<DataGridView>(frm, "dgvTabelle");
                Assert.True(dgv.Visible);
                Assert.Contains(dgv.Rows.Cast<DataGridViewRow>(), r => "Trackingcode".Equals(r.Cells["Beschreibung"].Value) && "12 34 56 78 9A BC".Equals(r.Cells["Daten"].Value));
            });
        }

        [Fact]
        public void CallThatCannotReachTheWindowIsDropped()
        {
            using (Control c = new Control())
            {
                ControlInvoker invoker = new ControlInvoker(c);
                List<object> gelaufen = new List<object>();
                // This call comes before the control has a handle, so the invoker drops it rather
                // than running it.
                invoker.Invoke(o => gelaufen.Add(o[0]), "ohne Fenster");
                // Reading Handle creates the window handle, so the second call can reach the
                // control and run.
                Assert.NotEqual(IntPtr.Zero, c.Handle);
                invoker.Invoke(o => gelaufen.Add(o[0]), "mit Fenster");
                Assert.Equal(new object[] { "mit Fenster" }, gelaufen);
            }
        }
    }
}
