/*
 * Exercises the program's helper classes one at a time: system and framework reporting, file
 * version and time stamps, INI files, language resource lookup, serial port listing and opening,
 * parameter definitions, tracing with its writer thread, and XML settings files. Each test builds
 * its own input, mostly in a fresh temporary folder or in memory, and checks the results against
 * fixed expected values. SettingsFilesRoundTrip changes the process-wide current directory, so it
 * puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlraNo;
using CalriZa;
using DMCConfig;
using DMCDevice;
using DMCPorts;
using DMCSerialPorts;
using DMCSnapi;
using DMCTrace;
using Microsoft.Win32;
using Xunit;

namespace Bralavio.Tests
{
    public class TeileTests
    {
        /// <summary>
        /// Returns a new, empty folder under the temp path, named by a fresh Guid so tests never
        /// share files; the folder is not removed afterwards.
        /// </summary>
        static string NeuerOrdner()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SystemParametersListFrameworkVersions()
        {
            // Writes a Release value under the framework setup key so GetSystemParameters has an
            // installed version to report; the expected version strings below depend on this exact
            // number.
            using (RegistryKey ndp = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            using (RegistryKey full = ndp.CreateSubKey(@"v4\Full"))
                full.SetValue("Release", 461812);
            string[] fw = null;
            // fw is filled through the ref parameter, while the return value holds the report
            // lines; the last report line is expected to be empty.
            string[] lines = new CNorvatecUtils().GetSystemParameters(ref fw);
            Assert.Contains("v4", fw);
            Assert.Contains("Match.Net-FW  : 4.7.2", fw);
            Assert.Equal("Machine.Net-FW : " + Environment.Version, fw.Last());
            Assert.Contains("Match.Net-FW : Match.Net-FW  : 4.7.2", lines);
            Assert.Contains("CPUs       : " + Environment.ProcessorCount, lines);
            Assert.Equal("", lines.Last());
        }

        [Fact]
        public void VersionAndTimeStampOfFiles()
        {
            CVersion v = new CVersion();
            Assert.True(v.GetVersionFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bralavio.exe")));
            Assert.StartsWith("1.0.0", v.CurrentAssemblyInfo.Version);
            Assert.Equal("Bralavio", v.CurrentAssemblyInfo.FullName);
            // A path that does not exist makes GetVersionFile return false instead of throwing.
            Assert.False(new CVersion().GetVersionFile("/nicht/da.exe"));

            string exe = Path.Combine(NeuerOrdner(), "ts.exe");
            byte[] data = new byte[200];
            // 86400 * 365 = 31,536,000 seconds, exactly one non-leap year, so counting from
            // 1970-01-01 gives 1971-01-01; the rest of the 200-byte file stays zero.
            BitConverter.GetBytes(86400 * 365).CopyTo(data, 136);
            File.WriteAllBytes(exe, data);
            DateTime dt = DateTime.MinValue;
            string text = new NorvatecExeTs().GetExeTimeStamp(exe, ref dt);
            Assert.Equal(new DateTime(1971, 1, 1), dt);
            // The returned text is the local time, so the test adds the current UTC offset in
            // minutes and drops the last three characters of the formatted time, which is the
            // seconds part.
            string lokal = dt.AddMinutes((DateTime.Now - DateTime.UtcNow).TotalMinutes).ToString();
            Assert.Equal(lokal.Remove(lokal.Length - 3), text);
            dt = DateTime.MinValue;
            // For a missing file, dt keeps the value it had on the way in.
            new NorvatecExeTs().GetExeTimeStamp("/nicht/da.exe", ref dt);
            Assert.Equal(DateTime.MinValue, dt);
        }

        [Fact]
        public void IniFileWritesReadsAndDeletes()
        {
            IniFile ini = new IniFile(Path.Combine(NeuerOrdner(), "t.ini"));
            Assert.Equal("", ini.IniReadValue("A", "x"));
            ini.IniWriteValue("A", "x", "1");
            ini.IniWriteValue("A", "y", new string('z', 300));
            ini.IniWriteValue("B", "x", "2");
            // Section "a" and key "X" overwrite "A"/"x", so names are matched without regard to
            // case.
            ini.IniWriteValue("a", "X", "3");
            Assert.Equal("3", ini.IniReadValue("A", "x"));
            // A 300-character value reads back as only 254 characters.
            Assert.Equal(new string('z', 254), ini.IniReadValue("A", "y"));
            Assert.Equal("2", ini.IniReadValue("B", "x"));
            // A null value removes only that key; a null key below removes the whole section, and
            // section B stays.
            ini.IniWriteValue("A", "x", null);
            Assert.Equal("", ini.IniReadValue("A", "x"));
            Assert.Equal(254, ini.IniReadValue("A", "y").Length);
            ini.IniWriteValue("A", null, null);
            Assert.Equal("", ini.IniReadValue("A", "y"));
            Assert.Equal("2", ini.IniReadValue("B", "x"));
        }

        [Fact]
        public void LanguageFilesAreFound()
        {
            // GetResourcesNames searches beside the running program, so a small program beside
            // Bralavio.exe and its language file makes the call.
            string dir = NeuerOrdner();
            // The probe program has to sit beside a copy of Bralavio.exe so that it can load
            // Globalization from it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bralavio.exe"), Path.Combine(dir, "Bralavio.exe"));
            // The file only has to exist: it is found by its name pattern, and its content is
            // never read.
            File.WriteAllText(Path.Combine(dir, "Probe.de.resources.dll"), "");
            System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters(
                new[] { Path.Combine(dir, "Bralavio.exe"), "System.Windows.Forms.dll" }, Path.Combine(dir, "Probe.exe")) { GenerateExecutable = true };
            // An empty Errors collection means the probe compiled; its output joins culture name,
            // display text and both file lookups with "|".
            Assert.Empty(new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(cp,
                "class P { static void Main() { var g = new CalriZa.Globalization(); var r = g.GetResourcesNames(\"Probe.exe\")[0]; string f;"
                + " System.Console.Write(r.CultureName + \"|\" + r.Text4Choice + \"|\" + g.GetRessourceFileName(\"DE\", out f, \"Probe.exe\") + \"|\" + f"
                + " + \"|\" + g.GetRessourceFileName(\"fr\", out f, \"Probe.exe\")); } }").Errors);
            // Runs the probe under mono with the temp folder as working directory, so the relative
            // name "Probe.exe" resolves there.
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "Probe.exe")
                { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
            string ausgabe = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // "DE" in upper case still finds the ".de" file and gives its full path, while "fr"
            // has no file and returns False.
            Assert.Equal("de|German|True|" + Path.Combine(dir, "Probe.de.resources.dll") + "|False", ausgabe);

            Dictionary<string, string> daten = new Dictionary<string, string> { { "F1_Title", "Titel" } };
            using (ResourceSet rs = new ResourceSet(new DictionaryReader(daten)))
            {
                // The key is built as the first argument, an underscore and the second, here
                // "F1_Title"; a missing key or a null set returns the given default.
                Assert.Equal("Titel", new Globalization().GetRessource(rs, "F1", "Title", "x"));
                Assert.Equal("x", new Globalization().GetRessource(rs, "F1", "Text", "x"));
            }
            Assert.Equal("x", new Globalization().GetRessource(null, "F1", "Title", "x"));
        }

        /// <summary>
        /// Feeds a plain dictionary into ResourceSet, which reads the entries through
        /// GetEnumerator; Close and Dispose have nothing to release.
        /// </summary>
        class DictionaryReader : IResourceReader
        {
            readonly Dictionary<string, string> d;
            public DictionaryReader(Dictionary<string, string> d) { this.d = d; }
            public System.Collections.IDictionaryEnumerator GetEnumerator() => new System.Collections.Hashtable(d).GetEnumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
            public void Close() { }
            public void Dispose() { }
        }

        [Fact]
        public void PortDescriptionAndRefresh()
        {
            // Entries have the form "NAME: description"; the description is the text after ": ",
            // and a port not in the list gives "".
            PortList pl = new PortList { _portList = new List<string> { "COM1: ", "COM3: USB Serial" } };
            Assert.Equal("USB Serial", pl.GetPortDescription("COM3"));
            Assert.Equal("", pl.GetPortDescription("COM9"));
            // Refresh rebuilds the list from the machine's ports, and the test expects none.
            pl.Refresh();
            Assert.Empty(pl._portList);
        }

        [Fact]
        public void SerialPortThatDoesNotExist()
        {
            SerialComPort port = new SerialComPort { PortName = "/dev/nichtda" };
            List<bool> trace = new List<bool>();
            port.EventTraceCOM += (p, msg, res) => trace.Add(res);
            // Opening a device path that does not exist returns false and raises the trace event
            // twice, both times with false.
            Assert.False(port.Open());
            Assert.Equal(new[] { false, false }, trace);
            Assert.False(port.IsOpen);
            // Closing a port that never opened still succeeds and adds one true entry to the
            // trace.
            Assert.True(port.Close());
            Assert.Equal(new[] { false, false, true }, trace);
        }

        [Fact]
        public void ParameterDefinitions()
        {
            // Fields in order: name, id, class, value type, minimum, maximum, description, enum
            // list; the "PARAM_" prefix and surrounding spaces are removed.
            ParamDefs a = new ParamDefs(new[] { "PARAM_Beep ", "140", "PCT_MISC", "PVT_BYTE", "-128", "127", " Ton ", "0;1" });
            Assert.Equal("Beep", a.Name);
            Assert.Equal(140, a.Id);
            Assert.Equal(ParamDefs.paramClasses.PCT_MISC, a.Class);
            Assert.Equal("Ton", a.Descr);
            Assert.Equal("0;1", a.Enums);
            // Because the minimum is negative, 0xFF is read as a signed byte and gives "-1"; for
            // b, 0xFFFF is read as a signed word the same way.
            Assert.Equal("-1", a.ToString(0xFF));
            ParamDefs b = new ParamDefs(new[] { "Abstand", "7", "PCT_CODELEN", "PVT_WORD", "-10", "10" });
            Assert.Equal("Abstand", b.Name);
            Assert.Equal("", b.Descr);
            Assert.Equal("-1", b.ToString(0xFFFF));
            // A definition built only from an id prints the raw unsigned value, so 0xFFFF gives
            // "65535".
            Assert.Equal("65535", new ParamDefs(9).ToString(0xFFFF));
            // Three fields are too few, and reading the missing ones throws
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => new ParamDefs(new[] { "X", "1", "PCT_MISC" }));
            List<ParamDefs> liste = new List<ParamDefs> { a, b };
            liste.Sort();
            // Both the names and the ids (7 < 140) put Abstand before Beep.
            Assert.Equal(new[] { "Abstand", "Beep" }, liste.Select(p => p.Name));
        }

        [Fact]
        public void TraceLinesLevelsAndMail()
        {
            // At level 3, trcBasic and trcErrors entries are queued, while the trxBasicElements
            // entry "b" is dropped.
            CNorvatecTrace t = new CNorvatecTrace { _Activated = true, Tracelevel = 3 };
            List<string> mails = new List<string>();
            t.FireMail += (s, id, subject, msg, files) => mails.Add(id);
            t.Add(enuTraceLev.trcBasic, "a", "eins");
            t.Add(enuTraceLev.trxBasicElements, "b", "sieben");
            t.Add(enuTraceLev.trcErrors, "c", "x\r\ny");
            t.Add(enuTraceLev.trcErrors, "Bralavio", "kein Mail");
            t.Add(enuTraceLev.trcBasic, "d", new string('m', 2600));
            string[] q = t.qWrite.Cast<string>().ToArray();
            // Five queued lines come from four entries that are kept: "x\r\ny" is split into a
            // first line and a second line prefixed "=> ".
            Assert.Equal(5, q.Length);
            // The source is padded with underscores to eight characters, and the level appears as
            // lev_1 for trcBasic and lev_0 for trcErrors.
            Assert.Matches(@"^\[.+_\d{3}\]: \[a_______\]: \[lev_1\]: eins$", q[0]);
            Assert.Matches(@"^\[.+\]: \[c_______\]: \[lev_0\]: x$", q[1]);
            Assert.Equal("=> y", q[2]);
            // A 2600-character message is cut to 2500 characters, and a note reports the 100
            // characters left out.
            Assert.EndsWith(new string('m', 2500) + "  <<< showing only 2500 chars, remaining (100) chars not shown...", q[4]);
            // Only error entries fire FireMail, and the source "Bralavio" is left out, so only "c"
            // is mailed.
            Assert.Equal(new[] { "c" }, mails);
        }

        [Fact]
        public void TraceThreadWritesDayFileAndDeletesOldFolders()
        {
            string dir = NeuerOrdner();
            string alt = Path.Combine(dir, "2001-01-01");
            Directory.CreateDirectory(alt);
            // Dates this folder 20 days back so the trace thread treats it as old and deletes it.
            Directory.SetCreationTime(alt, DateTime.Now.AddDays(-20));
            Directory.SetLastWriteTime(alt, DateTime.Now.AddDays(-20));
            CNorvatecTrace t = new CNorvatecTrace { _Activated = true };
            List<string> liste = new List<string>();
            t.FireListTrace += (s, msg) => { lock (liste) liste.Add(msg); };
            // The thread writes into a sub-folder of dir named by today's date, as yyyy-MM-dd.
            t.StartThread(1, 15, dir, "t.trc", 2147483647L);
            t.Add(enuTraceLev.trcBasic, "x", "Hallo\tWelt —");
            Thread.Sleep(500);
            // Setting Destroy asks the thread to stop; the loop then waits up to 50 × 100 ms for
            // the day file to appear.
            t.objThread.Destroy = true;
            string datei = Path.Combine(dir, DateTime.Today.ToString("yyyy-MM-dd"), "t.trc");
            for (int i = 0; i < 50 && !File.Exists(datei); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            Assert.False(Directory.Exists(alt));
            // The tab in the message is written as "#$09", while the non-ASCII dash stays as it
            // is.
            Assert.Contains(File.ReadAllLines(datei), l => l.EndsWith("Hallo#$09Welt —"));
            lock (liste)
                Assert.Contains(liste, l => l.EndsWith("Running Trace Thread"));
        }

        [Fact]
        public void SettingsFilesRoundTrip()
        {
            string old = Environment.CurrentDirectory;
            // Config and DeviceList read and write file names relative to the current directory,
            // so the test runs inside an empty temporary folder.
            Environment.CurrentDirectory = NeuerOrdner();
            try
            {
                Config cfg = new Config();
                cfg.Default();
                cfg.ActiveDevice = DefaultDevices.GetDefaultDevices[1];
                cfg.Window.Minimized = true;
                Assert.True(cfg.Write(cfg));
                string xml = File.ReadAllText(DMCConfig.ConstEnums.GetFilenameKonfiguration);
                // The SNAPI device is stored under "Anschluss", and the minimized flag is written
                // as "Y".
                Assert.Contains("<Anschluss>SNAPI</Anschluss>", xml);
                Assert.Contains("<Minimiert>Y</Minimiert>", xml);
                Config gelesen;
                Assert.True(cfg.Read(out gelesen));
                Assert.Equal(DMCDevice.ConstEnums.ComType.SNAPI, gelesen.GetComType);
                Assert.True(gelesen.Window.Minimized);

                DeviceList dl = new DeviceList { Devices = DefaultDevices.GetDefaultDevices, Hinweise = DMCDevice.ConstEnums.HINWEISE };
                Assert.True(dl.Write(dl));
                DeviceList dlGelesen;
                Assert.True(dl.Read(out dlGelesen));
                Assert.Equal(dl.Devices.Select(d => d.Modell + d.comType), dlGelesen.Devices.Select(d => d.Modell + d.comType));
                Assert.Equal(4, dlGelesen.Hinweise.Count);

                // Putting the device list file in place of the configuration file makes
                // Config.Read fail and return null.
                File.Copy(DMCDevice.ConstEnums.GetFilenameDeviceKonfiguration, DMCConfig.ConstEnums.GetFilenameKonfiguration, true);
                Assert.False(cfg.Read(out gelesen));
                Assert.Null(gelesen);
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}
