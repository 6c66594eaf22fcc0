/*
 * Checks the keyboard emulation: with the last Analyse argument set to true, the decoded result is
 * typed into the focused TextBox of a real form. The test then runs the message loop until the
 * text ends with X. The assembly attribute below turns off parallel runs for all test classes,
 * since they share focus, the current directory and environment variables.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DMCConfig;
using DMCIni;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bralavio.Tests
{
    public class EmulationTests
    {
        static string Tippen(TextBox tb, DataMatrixIni ini, string hex)
        {
            // Clearing first means the wait below sees only what this call typed.
            tb.Text = "";
            Config cfg = new Config();
            cfg.Default();
            cfg.Emulation.State = "AUS";
            cfg.Emulation.Suffix = "88";
            List<string> output = null;
            ini.Analyse(ref output, DataMatrixIniTests.Hex(hex), cfg, false, true);
            Stopwatch sw = Stopwatch.StartNew();
            // If X never arrives, the wait gives up after 5 s and returns the partial text, so the
            // assertion shows what was typed.
            while (!tb.Text.EndsWith("X") && sw.ElapsedMilliseconds < 5000)
                Application.DoEvents();
            return tb.Text;
        }

        [Fact]
        public void TrackingCodeOrPlainTextIsTyped()
        {
            using (Form f = new Form())
            {
                TextBox tb = new TextBox();
                f.Controls.Add(tb);
                f.Show();
                Stopwatch sw = Stopwatch.StartNew();
                // Typed keys reach only the focused control of the active form, so activation and
                // focus are retried until both hold or 5 s pass.
                while ((!tb.Focused || Form.ActiveForm != f) && sw.ElapsedMilliseconds < 5000)
                {
                    f.Activate();
                    tb.Focus();
                    Application.DoEvents();
                }
                DataMatrixIni ini = DataMatrixIniTests.Ini("DataMatrix.ini");
                Assert.Equal("AB CX", Tippen(tb, ini, "41 42 00 43"));
                Assert.Equal("123456789ABCX", Tippen(tb, ini, DataMatrixIniTests.Beispiel));
            }
        }
    }
}
