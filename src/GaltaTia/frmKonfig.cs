/*
 * A dialog that lists the devices of a DeviceList and the ports of a PortList, lets the user pick
 * a device and, for a COM device, a port. On OK it stores both in the shared Config and writes it.
 * The caller fills the public fields before showing it. Load reads _dmcConfig with no null check,
 * while _dmcDevice and _dmcPorts may be null. The enable states set in
 * CboDevice_SelectedIndexChanged are what let BtnOk_Click and BtnDeviceInfo_Click use the
 * selection without checking it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DMCDevice;

namespace GaltaTia
{
  /// <summary>
  /// Konfiguration: Auswahl des Scanners und seines Ports
  /// </summary>
  public class frmKonfig : Form
  {
    public enum MODE_CFG
    {
      none
    }

    /// <summary>
    /// Load reads these, so the caller sets them after construction and before showing the dialog.
    /// </summary>
    public DMCPorts.PortList _dmcPorts;
    public DMCDevice.DeviceList _dmcDevice;
    public DMCConfig.Config _dmcConfig;
    /// <summary>
    /// A value of -1 for _x means no centre point was given.
    /// </summary>
    public int _x;
    public int _y;

    private System.ComponentModel.IContainer components = null;
    private Label lblDevice;
    private ComboBox cboDevice;
    private Button btnDeviceInfo;
    private Label lblPort;
    private ComboBox cboPort;
    private Label lblPortBeschreibung;
    private Button btnOk;
    private Button btnAbbrechen;

    public frmKonfig(MODE_CFG mode)
    {
      _x = -1;
      _y = -1;
      InitializeComponent();
    }

    private void FrmKonfig_Load(object sender, EventArgs e)
    {
      // Items are added in Devices order, so a combo index is also a Devices index, which
      // GewähltesDevice relies on.
      if (_dmcDevice != null && _dmcDevice.Devices != null)
      {
        foreach (Device d in _dmcDevice.Devices)
        {
          cboDevice.Items.Add(string.Format("{0} {1}, {2} ({3})", d.Hersteller, d.Modell, d.Beschreibung, d.comType));
          // The active device is the one with the same model and connection type.
          if (_dmcConfig.ActiveDevice != null && d.Modell == _dmcConfig.ActiveDevice.Modell && d.comType == _dmcConfig.ActiveDevice.comType)
            cboDevice.SelectedIndex = cboDevice.Items.Count - 1;
        }
      }
      // Only the text before the first colon is listed, e.g. "COM3: USB Serial" becomes "COM3".
      if (_dmcPorts != null && _dmcPorts._portList != null)
      {
        foreach (string strPort in _dmcPorts._portList)
          cboPort.Items.Add(strPort.Split(':')[0]);
      }
      // Setting Text raises TextChanged, which fills the port description label.
      cboPort.Text = _dmcConfig.ComPort.PortName;
      // Centres the dialog on the given point, e.g. _x 800 with a Width of 450 gives Left 575.
      if (_x >= 0)
      {
        Left = _x - this.Width / 2;
        Top = _y - this.Height / 2;
      }
      // This call is needed for the case where no device matched: nothing is selected, the event
      // never fired, and OK and Info must start disabled.
      CboDevice_SelectedIndexChanged(sender, e);
    }

    /// <summary>
    /// Null while nothing is selected; the index maps straight into Devices.
    /// </summary>
    private Device GewähltesDevice => cboDevice.SelectedIndex >= 0 ? _dmcDevice.Devices[cboDevice.SelectedIndex] : null;

    private void CboDevice_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Only a COM device needs a port.
      bool bCom = GewähltesDevice != null && GewähltesDevice.comType == ConstEnums.ComType.COM;
      cboPort.Enabled = bCom;
      // Both buttons dereference GewähltesDevice without a null check, so they are enabled only
      // while a device is selected.
      btnDeviceInfo.Enabled = GewähltesDevice != null;
      btnOk.Enabled = GewähltesDevice != null;
    }

    private void CboPort_TextChanged(object sender, EventArgs e)
    {
      // This also looks up text typed by hand that is not in the list.
      lblPortBeschreibung.Text = _dmcPorts != null ? _dmcPorts.GetPortDescription(cboPort.Text) : "";
    }

    private void BtnDeviceInfo_Click(object sender, EventArgs e)
    {
      Device d = GewähltesDevice;
      StringBuilder sb = new StringBuilder();
      // All three device calls share one try, so any failure adds a single error line and the
      // hints are still appended.
      try
      {
        d.ResetConnectionStatus();
        sb.AppendLine("Passender Treiber gefunden: " + (d.IsDeviceHasProperDriverInstalled() ? "ja" : "nein"));
        sb.AppendLine("Gerät angeschlossen: " + (d.IsDeviceIsConnected() ? "ja" : "nein"));
      }
      catch (Exception ex)
      {
        sb.AppendLine("Die Prüfung konnte nicht ausgeführt werden: " + ex.Message);
      }
      // Each hint follows a blank line after the check results.
      if (_dmcDevice.Hinweise != null)
      {
        foreach (Hinweis h in _dmcDevice.Hinweise)
        {
          sb.AppendLine();
          sb.AppendLine(h.Text);
        }
      }
      MessageBox.Show(this, sb.ToString(), d.Hersteller + " " + d.Modell, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void BtnOk_Click(object sender, EventArgs e)
    {
      _dmcConfig.ActiveDevice = GewähltesDevice;
      // The port is saved, trimmed, only for a COM device. For other devices the previously saved
      // port name stays.
      if (GewähltesDevice.comType == ConstEnums.ComType.COM)
        _dmcConfig.ComPort.PortName = cboPort.Text.Trim();
      // The file is written before DialogResult is set, so it is current when the caller sees OK.
      _dmcConfig.Write(_dmcConfig);
      DialogResult = DialogResult.OK;
      Close();
    }

    private void BtnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lblDevice = new System.Windows.Forms.Label();
      this.cboDevice = new System.Windows.Forms.ComboBox();
      this.btnDeviceInfo = new System.Windows.Forms.Button();
      this.lblPort = new System.Windows.Forms.Label();
      this.cboPort = new System.Windows.Forms.ComboBox();
      this.lblPortBeschreibung = new System.Windows.Forms.Label();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnAbbrechen = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lblDevice
      // 
      this.lblDevice.Location = new System.Drawing.Point(12, 15);
      this.lblDevice.Name = "lblDevice";
      this.lblDevice.Size = new System.Drawing.Size(80, 21);
      this.lblDevice.TabIndex = 0;
      this.lblDevice.Text = "Gerät";
      // 
      // cboDevice
      // 
      this.cboDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboDevice.Location = new System.Drawing.Point(98, 12);
      this.cboDevice.Name = "cboDevice";
      this.cboDevice.Size = new System.Drawing.Size(300, 21);
      this.cboDevice.TabIndex = 1;
      this.cboDevice.SelectedIndexChanged += new System.EventHandler(this.CboDevice_SelectedIndexChanged);
      // 
      // btnDeviceInfo
      // 
      this.btnDeviceInfo.Location = new System.Drawing.Point(404, 11);
      this.btnDeviceInfo.Name = "btnDeviceInfo";
      this.btnDeviceInfo.Size = new System.Drawing.Size(23, 23);
      this.btnDeviceInfo.TabIndex = 2;
      this.btnDeviceInfo.Text = "i";
      this.btnDeviceInfo.UseVisualStyleBackColor = true;
      this.btnDeviceInfo.Click += new System.EventHandler(this.BtnDeviceInfo_Click);
      // 
      // lblPort
      // 
      this.lblPort.Location = new System.Drawing.Point(12, 48);
      this.lblPort.Name = "lblPort";
      this.lblPort.Size = new System.Drawing.Size(80, 21);
      this.lblPort.TabIndex = 3;
      this.lblPort.Text = "COM-Port";
      // 
      // cboPort
      // 
      this.cboPort.Location = new System.Drawing.Point(98, 45);
      this.cboPort.Name = "cboPort";
      this.cboPort.Size = new System.Drawing.Size(100, 21);
      this.cboPort.TabIndex = 4;
      this.cboPort.TextChanged += new System.EventHandler(this.CboPort_TextChanged);
      // 
      // lblPortBeschreibung
      // 
      this.lblPortBeschreibung.Location = new System.Drawing.Point(204, 48);
      this.lblPortBeschreibung.Name = "lblPortBeschreibung";
      this.lblPortBeschreibung.Size = new System.Drawing.Size(223, 21);
      this.lblPortBeschreibung.TabIndex = 5;
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(271, 85);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 6;
      this.btnOk.Text = "OK";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
      // 
      // btnAbbrechen
      // 
      this.btnAbbrechen.Location = new System.Drawing.Point(352, 85);
      this.btnAbbrechen.Name = "btnAbbrechen";
      this.btnAbbrechen.Size = new System.Drawing.Size(75, 23);
      this.btnAbbrechen.TabIndex = 7;
      this.btnAbbrechen.Text = "Abbrechen";
      this.btnAbbrechen.UseVisualStyleBackColor = true;
      this.btnAbbrechen.Click += new System.EventHandler(this.BtnAbbrechen_Click);
      // 
      // frmKonfig
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnAbbrechen;
      this.ClientSize = new System.Drawing.Size(439, 120);
      this.Controls.Add(this.btnAbbrechen);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.lblPortBeschreibung);
      this.Controls.Add(this.cboPort);
      this.Controls.Add(this.lblPort);
      this.Controls.Add(this.btnDeviceInfo);
      this.Controls.Add(this.cboDevice);
      this.Controls.Add(this.lblDevice);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "frmKonfig";
      this.ShowInTaskbar = false;
      this.Text = "Konfiguration";
      this.Load += new System.EventHandler(this.FrmKonfig_Load);
      this.ResumeLayout(false);
    }
  }
}
