/*
 * Drives the configuration dialog the way a user would. Wählen fills the device list with the
 * default devices, sets a device index and a port, and clicks a button. The tests then check the
 * DialogResult and whether anything was stored. They run inside FrmMainTests.InArbeitsordner, so a
 * written config lands in a fresh working folder.
 */
using System.Windows.Forms;
using DMCConfig;
using DMCDevice;
using GaltaTia;
using Xunit;

namespace Bralavio.Tests
{
    public class FrmKonfigTests
    {
        static DialogResult Wählen(Config cfg, int device, string port, string button)
        {
            DeviceList dl = new DeviceList { Devices = DefaultDevices.GetDefaultDevices, Hinweise = DMCDevice.ConstEnums.HINWEISE };
            // The dialog works on the DeviceList, Config and PortList given through its public
            // fields, not on ones it loads itself.
            using (frmKonfig frm = new frmKonfig(frmKonfig.MODE_CFG.none) { _dmcDevice = dl, _dmcConfig = cfg, _dmcPorts = new DMCPorts.PortList() })
            {
                frm.Show();
                Application.DoEvents();
                FrmMainTests.Control<ComboBox>(frm, "cboDevice").SelectedIndex = device;
                FrmMainTests.Control<ComboBox>(frm, "cboPort").Text = port;
                FrmMainTests.Control<Button>(frm, button).PerformClick();
                return frm.DialogResult;
            }
        }

        [Fact]
        public void OkStoresDeviceAndPort()
        {
            FrmMainTests.InArbeitsordner(dir =>
            {
                Config cfg = new Config();
                cfg.Default();
                Assert.Equal(DialogResult.OK, Wählen(cfg, 2, "/dev/ttyS5", "btnOk"));
                Config gelesen;
                // Reading the file back shows that OK wrote device and port to disk, not only into
                // cfg.
                Assert.True(cfg.Read(out gelesen));
                // In the default device list, index 2 is expected to be this model and to use a
                // COM port.
                Assert.Equal("SL3962-SR3U04U1", gelesen.ActiveDevice.Modell);
                Assert.Equal(DMCDevice.ConstEnums.ComType.COM, gelesen.GetComType);
                Assert.Equal("/dev/ttyS5", gelesen.ComPort.PortName);
            });
        }

        [Fact]
        public void CancelChangesNothing()
        {
            FrmMainTests.InArbeitsordner(dir =>
            {
                Config cfg = new Config();
                cfg.Default();
                Assert.Equal(DialogResult.Cancel, Wählen(cfg, 1, "/dev/ttyS5", "btnAbbrechen"));
                // Exist stays false because Cancel wrote no config file, and cfg keeps its default
                // port COM1.
                Assert.False(cfg.Exist);
                Assert.Null(cfg.ActiveDevice);
                Assert.Equal("COM1", cfg.ComPort.PortName);
            });
        }
    }
}
