/*
 * On Load the main window reads the settings and the device list, writing defaults for either when
 * it cannot be read. It then starts tracing, reads the ini through DataMatrixIni, refreshes the
 * port list and opens the configured scanner. Serial scans, SNAPI barcode events and SNAPI binary
 * document-capture data all pass through ControlInvoker, wrapped as object arrays, and end in
 * ScanAuswerten. There the bytes are analysed and shown as a list or a table. After OK from the
 * info dialog, the scanner is closed, the settings re-read and the scanner reopened. On closing,
 * the window state is saved and tracing is told to stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using CoreScanner;
using DMCConfig;
using DMCDataGridCollection;
using DMCDevice;
using DMCIni;
using DMCSerialPorts;
using DMCSnapi;
using DMCTrace;

namespace GaltaTia
{
  /// <summary>
  /// Hauptfenster: erzeugt die Teile, öffnet den Scanner und zeigt jeden Code decodiert an.
  /// </summary>
  public class frmMain : Form
  {
    /// <summary>
    /// EinstellungenLesen replaces this with a new instance each time it runs, e.g. after the info
    /// dialog returns OK.
    /// </summary>
    private Config dmcConfig;
    private DeviceList dmcDevice;
    private DMCPorts.PortList dmcPorts;
    private CNorvatecTrace tracing;
    private DataMatrixIni dmIni;
    /// <summary>
    /// At most one of these two is set at a time. ScannerÖffnen sets one and ScannerSchliessen
    /// clears both.
    /// </summary>
    private SerialComPort comPort;
    private CCoreScanner coreScanner;
    /// <summary>
    /// Every device event reaches the form's methods through this, with its arguments wrapped in an
    /// object array.
    /// </summary>
    private ControlInvoker invoker;

    private System.ComponentModel.IContainer components = null;
    private Panel pnlOben;
    private Label lblScanner;
    private Button btnInfo;
    private ListBox lstAusgabe;
    private DataGridView dgvTabelle;
    private StatusStrip stsStatus;
    private ToolStripStatusLabel lblIniStatus;

    public frmMain()
    {
      InitializeComponent();
      invoker = new ControlInvoker(this);
    }

    private void FrmMain_Load(object sender, EventArgs e)
    {
      // The settings come first because tracing, the window state and ScannerÖffnen all read
      // dmcConfig.
      EinstellungenLesen();

      dmcDevice = new DeviceList();
      DeviceList devList;
      // The stored list is used only if it exists and reads back. Otherwise the defaults, version
      // and hints are written so the next start finds a file.
      if (dmcDevice.Exist && dmcDevice.Read(out devList))
        dmcDevice = devList;
      else
      {
        dmcDevice.Version = new AlraNo.CNorvatecUtils()._Version;
        dmcDevice.Devices = DefaultDevices.GetDefaultDevices;
        dmcDevice.Hinweise = DMCDevice.ConstEnums.HINWEISE;
        dmcDevice.Write(dmcDevice);
      }

      tracing = new CNorvatecTrace();
      tracing._Activated = dmcConfig.Trace.Aktiv;
      // The mode is 1 when tracing is active and 0 otherwise. The trace folder is taken relative
      // to the current directory.
      tracing.StartThread(dmcConfig.Trace.Aktiv ? 1 : 0, dmcConfig.Trace.MaxTage,
        Path.Combine(Environment.CurrentDirectory, dmcConfig.Trace.Pfad), dmcConfig.Trace.Dateiname, dmcConfig.Trace.Level);

      dmIni = new DataMatrixIni(tracing);
      bool bIniGelesen = dmIni.Read();
      // " (nicht gelesen)" is appended only when Read returned false.
      lblIniStatus.Text = string.Format("{0} {1}{2}", dmIni.FilenameIni, dmIni.InitTimestamp, bIniGelesen ? "" : " (nicht gelesen)");

      dmcPorts = new DMCPorts.PortList();
      dmcPorts.Refresh();

      if (dmcConfig.Window.Minimized)
        WindowState = FormWindowState.Minimized;

      // The scanner is opened last, so dmIni already exists when the first scan reaches
      // ScanAuswerten.
      ScannerÖffnen();
    }

    /// <summary>
    /// Reads V4_config.cfg, or writes the defaults when it is missing.
    /// </summary>
    private void EinstellungenLesen()
    {
      dmcConfig = new Config();
      Config cfg;
      // A file that fails to read is handled like an absent one: the defaults are written over it.
      if (dmcConfig.Exist && dmcConfig.Read(out cfg))
        dmcConfig = cfg;
      else
      {
        dmcConfig.Default();
        dmcConfig.Write(dmcConfig);
      }
    }

    private void ScannerÖffnen()
    {
      // Any type other than COM or SNAPI opens nothing and leaves both connection fields null.
      switch (dmcConfig.GetComType)
      {
        case DMCDevice.ConstEnums.ComType.COM:
          comPort = new SerialComPort();
          comPort.PortName = dmcConfig.ComPort.PortName;
          comPort.BaudRate = dmcConfig.ComPort.BaudRate;
          // Both events are wired before Open. Scan bytes go to ScanAuswerten and trace messages
          // to the scanner label.
          comPort.EventScannDataCOM += ComPort_EventScannDataCOM;
          comPort.EventTraceCOM += ComPort_EventTraceCOM;
          comPort.Open();
          break;
        case DMCDevice.ConstEnums.ComType.SNAPI:
          SnapiÖffnen();
          break;
        default:
          lblScanner.Text = "Noch kein Gerät gewählt (Info, Konfiguration).";
          break;
      }
    }

    private void SnapiÖffnen()
    {
      try
      {
        int status;
        coreScanner = new CCoreScanner();
        // Scanner type 1 opens all types.
        coreScanner.Open(0, new short[] { 1 }, 1, out status);
        // A nonzero status stops here, before the scanner list is read or any handler is attached.
        // coreScanner stays set, so ScannerSchliessen still closes it.
        if (status != 0)
        {
          lblScanner.Text = "SNAPI: Open Status " + status;
          return;
        }
        short nAnzahl;
        string strXml;
        // Room for 255 scanner ids. strXml holds the scanner list, which is deserialized into
        // scanners.
        coreScanner.GetScanners(out nAnzahl, new int[255], out strXml, out status);
        scanners sc = (scanners)new XmlSerializer(typeof(scanners)).Deserialize(new StringReader(strXml));
        lblScanner.Text = sc.Items == null ? "SNAPI: kein Scanner" :
          string.Join(", ", sc.Items.Select(s => string.Format("SNAPI {0} ({1})", s.modelnumber, s.serialnumber)));
        // Handlers are attached before event registration, so they are in place once the driver
        // starts sending.
        coreScanner.BarcodeEvent += CoreScanner_BarcodeEvent;
        coreScanner.BinaryDataEvent += CoreScanner_BinaryDataEvent;
        // Opcode 1001 registers for events, event id 1 are the barcode events.
        string inXml = "<inArgs><cmdArgs><arg-int>1</arg-int><arg-int>1</arg-int></cmdArgs></inArgs>";
        string outXml;
        coreScanner.ExecCommand(1001, ref inXml, out outXml, out status);
      }
      catch (Exception ex)
      {
        // Any failure here, an XML parse error included, ends in the label rather than aborting
        // Load.
        lblScanner.Text = "SNAPI: " + ex.Message;
      }
    }

    private void ScannerSchliessen()
    {
      // Each connection is closed only if present, so a call with nothing open only clears the
      // fields.
      if (comPort != null)
        comPort.Close();
      comPort = null;
      if (coreScanner != null)
      {
        int status;
        // The close status is not checked; the field is cleared regardless.
        coreScanner.Close(0, out status);
      }
      coreScanner = null;
    }

    private void ComPort_EventScannDataCOM(string strComPort, byte[] scannData)
    {
      // The bytes arrive as they are and become o[0] of ScanAuswerten.
      invoker.Invoke(new MethodCallInvoker(ScanAuswerten), scannData);
    }

    private void ComPort_EventTraceCOM(string strComPort, string strMsg, bool res)
    {
      invoker.Invoke(new MethodCallInvoker(MeldungZeigen), strMsg);
    }

    private void CoreScanner_BarcodeEvent(short eventType, ref string pscanData)
    {
      invoker.Invoke(new MethodCallInvoker(ScanAuswerten), new scanndata(pscanData).aryDataLabel);
    }

    private void CoreScanner_BinaryDataEvent(short eventType, int size, short sDataFormat, ref object sfBinaryData, ref string pScannerData)
    {
      // Only the payload is forwarded, and DocCapAuswerten casts it to a byte array.
      invoker.Invoke(new MethodCallInvoker(DocCapAuswerten), sfBinaryData);
    }

    private void MeldungZeigen(object[] o)
    {
      lblScanner.Text = (string)o[0];
    }

    /// <summary>
    /// A document-capture message: each decode entry in it is decoded like a scan.
    /// </summary>
    private void DocCapAuswerten(object[] o)
    {
      try
      {
        DocCapMessage dc = new DocCapMessage();
        // Each decode entry calls ScanAuswerten directly. Every call clears the list first, so
        // with several entries only the last one's lines remain visible.
        dc.DocCapDecode += (sender, e) => ScanAuswerten(new object[] { ((DecodeData)e).RawData });
        dc.ParseMessage(new UnknownBulkEventArg((byte[])o[0]));
      }
      catch (Exception ex)
      {
        // A failed cast or parse shows its message in place of any output.
        lblScanner.Text = ex.Message;
      }
    }

    /// <summary>
    /// Decodes one code (o[0], the bytes) and shows its lines. Every scanner hands its codes here.
    /// </summary>
    public void ScanAuswerten(object[] o)
    {
      byte[] dmc = (byte[])o[0];
      // A null payload leaves the current display unchanged.
      if (dmc == null)
        return;
      List<string> output = new List<string>();
      // Besides filling output, the analysis leaves per-line results in dmIni._dp._objLines, which
      // the table reads below.
      dmIni.Analyse(ref output, dmc, dmcConfig, ContainsFocus, true);

      // Drawing is suspended so that clearing, refilling and swapping list and table repaint once.
      DrawingCtrl.DrawingControl.SuspendDrawing(this);
      lstAusgabe.Items.Clear();
      lstAusgabe.Items.AddRange(output.ToArray());
      // Only the exact string "Y" selects the table; any other value shows the list.
      bool bTabelle = dmcConfig.Bedienung.ZeigeTabelle == "Y";
      if (bTabelle)
      {
        ListDataGrid tabelle = new ListDataGrid();
        // Unknown lines and plausibility-only lines are left out. Each row shows text, value and
        // last error.
        tabelle.Daten = dmIni._dp._objLines
          .Where(l => l.RecType != ConstIni.LineType.unknown && !l.nurPlausibilität)
          .Select(l => new objDatGrid { Beschreibung = l.strText, Daten = l.strWert, Bemerkung = l.strLastErr }).ToList();
        dgvTabelle.DataSource = tabelle.Daten;
      }
      dgvTabelle.Visible = bTabelle;
      lstAusgabe.Visible = !bTabelle;
      DrawingCtrl.DrawingControl.ResumeDrawing(this);
    }

    private void BtnInfo_Click(object sender, EventArgs e)
    {
      frmInfoÜberbralavioChecker frm = new frmInfoÜberbralavioChecker();
      frm._Version = new AlraNo.CNorvatecUtils()._Version;
      frm._dmcPorts = dmcPorts;
      frm._dmcDevice = dmcDevice;
      frm._dmcConfig = dmcConfig;
      // The dialog is centred on this window, e.g. Left 100 and Width 600 give _x 400.
      frm._x = Left + Width / 2;
      frm._y = Top + Height / 2;
      DialogResult r = frm.ShowDialog();
      frm.Dispose();
      // The scanner is closed before the settings are re-read, so the old connection is released
      // before one is opened with the new values.
      if (r == DialogResult.OK)
      {
        ScannerSchliessen();
        EinstellungenLesen();
        ScannerÖffnen();
      }
    }

    private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Saving the window state lets the next start open minimized through FrmMain_Load.
      dmcConfig.Window.Minimized = WindowState == FormWindowState.Minimized;
      dmcConfig.Write(dmcConfig);
      ScannerSchliessen();
      // This only sets Destroy on the trace thread and does not wait for it to end.
      if (tracing.objThread != null)
        tracing.objThread.Destroy = true;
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInfoÜberbralavioChecker));
      this.pnlOben = new System.Windows.Forms.Panel();
      this.lblScanner = new System.Windows.Forms.Label();
      this.btnInfo = new System.Windows.Forms.Button();
      this.lstAusgabe = new System.Windows.Forms.ListBox();
      this.dgvTabelle = new System.Windows.Forms.DataGridView();
      this.stsStatus = new System.Windows.Forms.StatusStrip();
      this.lblIniStatus = new System.Windows.Forms.ToolStripStatusLabel();
      ((System.ComponentModel.ISupportInitialize)(this.dgvTabelle)).BeginInit();
      this.pnlOben.SuspendLayout();
      this.stsStatus.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlOben
      // 
      this.pnlOben.Controls.Add(this.lblScanner);
      this.pnlOben.Controls.Add(this.btnInfo);
      this.pnlOben.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlOben.Name = "pnlOben";
      this.pnlOben.Size = new System.Drawing.Size(600, 30);
      this.pnlOben.TabIndex = 0;
      // 
      // lblScanner
      // 
      this.lblScanner.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblScanner.Name = "lblScanner";
      this.lblScanner.TabIndex = 0;
      this.lblScanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // btnInfo
      // 
      this.btnInfo.Dock = System.Windows.Forms.DockStyle.Right;
      this.btnInfo.Name = "btnInfo";
      this.btnInfo.Size = new System.Drawing.Size(75, 30);
      this.btnInfo.TabIndex = 1;
      this.btnInfo.Text = "Info";
      this.btnInfo.UseVisualStyleBackColor = true;
      this.btnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
      // 
      // lstAusgabe
      // 
      this.lstAusgabe.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lstAusgabe.Font = new System.Drawing.Font("Courier New", 9F);
      this.lstAusgabe.IntegralHeight = false;
      this.lstAusgabe.Name = "lstAusgabe";
      this.lstAusgabe.TabIndex = 1;
      // 
      // dgvTabelle
      // 
      this.dgvTabelle.AllowUserToAddRows = false;
      this.dgvTabelle.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dgvTabelle.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgvTabelle.Name = "dgvTabelle";
      this.dgvTabelle.ReadOnly = true;
      this.dgvTabelle.TabIndex = 2;
      this.dgvTabelle.Visible = false;
      // 
      // stsStatus
      // 
      this.stsStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.lblIniStatus });
      this.stsStatus.Name = "stsStatus";
      this.stsStatus.TabIndex = 3;
      // 
      // lblIniStatus
      // 
      this.lblIniStatus.Name = "lblIniStatus";
      // 
      // frmMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(600, 450);
      this.Controls.Add(this.lstAusgabe);
      this.Controls.Add(this.dgvTabelle);
      this.Controls.Add(this.stsStatus);
      this.Controls.Add(this.pnlOben);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1284))));
      this.Name = "frmMain";
      this.Text = "Bralavio";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
      this.Load += new System.EventHandler(this.FrmMain_Load);
      ((System.ComponentModel.ISupportInitialize)(this.dgvTabelle)).EndInit();
      this.pnlOben.ResumeLayout(false);
      this.stsStatus.ResumeLayout(false);
      this.stsStatus.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
