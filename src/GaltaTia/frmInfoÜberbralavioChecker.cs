/*
 * An about-style dialog that shows a version header and info text, and lets the user open the
 * configuration dialog. The caller sets the version, the port, device and config lists, and an
 * optional centre point before showing it. It hands the same lists to the configuration dialog.
 * After closing it reports OK only when that dialog was confirmed, and No in every other case.
 */
using System;
using System.Windows.Forms;

namespace GaltaTia
{
  /// <summary>
  /// Info mit Button zur Konfiguration
  /// </summary>
  public class frmInfoÜberbralavioChecker : Form
  {
    /// <summary>
    /// Appended to the header line when the form loads; empty by default.
    /// </summary>
    public string _Version;
    public bool _bNewConfig;
    private DMCPorts.PortList dmcPorts;
    public DMCPorts.PortList _dmcPorts 
    {
      get{ return dmcPorts; } 
      set{ dmcPorts = value; }
    }
    private DMCDevice.DeviceList dmcDevice;
    public DMCDevice.DeviceList _dmcDevice
    {
      get { return dmcDevice; }
      set { dmcDevice = value; }
    }
    private DMCConfig.Config dmcConfig;
    public DMCConfig.Config _dmcConfig
    {
      get { return dmcConfig; }
      set { dmcConfig = value; }
    }
    /// <summary>
    /// Centre point in screen coordinates; -1 keeps the default window position. For example, _x =
    /// 500 with a width of 400 gives Left = 300.
    /// </summary>
    public int _x;
    public int _y;
    private string strLine1;
    private string strInfo;
    private string strDradera;

    private System.ComponentModel.IContainer components = null;
    private Label lblHeader;
    private Label lblInfo;
    private LinkLabel linkKonfiguration;
    private Button btnOk;
    private PictureBox picDradera;
    private Label lblDradera;

    public frmInfoÜberbralavioChecker()
    {
      _Version = "";
      _x = -1;
      _y = -1;
      strLine1 = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(0);
      strInfo = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(86);
      strDradera = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(452);
      InitializeComponent();
    }

    private void FrmInfoÜberbralavioChecker_Load(object sender, EventArgs e)
    {
      lblHeader.Text = strLine1 + _Version;
      lblInfo.Text = strInfo;
      lblDradera.Text = strDradera;
      if (_x >= 0)
      {
        Left = _x - this.Width / 2;
        Top = _y - this.Height / 2;
      }
    }

    private void LinkKonfiguration_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The child gets this dialog's own centre, so it opens over it.
      frmKonfig frm = new frmKonfig(frmKonfig.MODE_CFG.none);
      frm._dmcPorts = _dmcPorts;
      frm._dmcDevice = _dmcDevice;
      frm._dmcConfig = _dmcConfig;
      frm._x = Left + this.Width/2;
      frm._y = Top + this.Height/2;
      DialogResult r = frm.ShowDialog();
      frm.Dispose();
      // A confirmed configuration closes this dialog too, and the caller then sees OK.
      if (r == DialogResult.OK)
      {
        _bNewConfig = true;
        Close();
      }
    }

    private void FrmInfoÜberbralavioChecker_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Runs on every close path, including the Ok button and the title bar close box, so only an
      // accepted configuration yields OK.
      if (_bNewConfig)
        DialogResult = DialogResult.OK;
      else
        DialogResult = DialogResult.No;
    }

    private void BtnOk_Click(object sender, EventArgs e)
    {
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInfoÜberbralavioChecker));
      this.lblHeader = new System.Windows.Forms.Label();
      this.lblInfo = new System.Windows.Forms.Label();
      this.linkKonfiguration = new System.Windows.Forms.LinkLabel();
      this.btnOk = new System.Windows.Forms.Button();
      this.picDradera = new System.Windows.Forms.PictureBox();
      this.lblDradera = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.picDradera)).BeginInit();
      this.SuspendLayout();
      // 
      // lblHeader
      // 
      this.lblHeader.Location = new System.Drawing.Point(12, 17);
      this.lblHeader.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(576);
      this.lblHeader.Size = new System.Drawing.Size(414, 22);
      this.lblHeader.TabIndex = 0;
      this.lblHeader.Text = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(598);
      this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblInfo
      // 
      this.lblInfo.Location = new System.Drawing.Point(18, 59);
      this.lblInfo.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(686);
      this.lblInfo.Size = new System.Drawing.Size(408, 58);
      this.lblInfo.TabIndex = 1;
      this.lblInfo.Text = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(704);
      // 
      // linkKonfiguration
      // 
      this.linkKonfiguration.Location = new System.Drawing.Point(15, 117);
      this.linkKonfiguration.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1068);
      this.linkKonfiguration.Size = new System.Drawing.Size(411, 23);
      this.linkKonfiguration.TabIndex = 2;
      this.linkKonfiguration.TabStop = true;
      this.linkKonfiguration.Text = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1106);
      this.linkKonfiguration.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.linkKonfiguration.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkKonfiguration_LinkClicked);
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(180, 249);
      this.btnOk.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1148);
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 3;
      this.btnOk.Text = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1162);
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
      // 
      // picDradera
      // 
      this.picDradera.Image = global::GaltaTia.Properties.Resources.DRADERA_48;
      this.picDradera.InitialImage = global::GaltaTia.Properties.Resources.DRADERA_48;
      this.picDradera.Location = new System.Drawing.Point(21, 175);
      this.picDradera.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1170);
      this.picDradera.Size = new System.Drawing.Size(48, 48);
      this.picDradera.TabIndex = 4;
      this.picDradera.TabStop = false;
      // 
      // lblDradera
      // 
      this.lblDradera.AutoSize = true;
      this.lblDradera.Location = new System.Drawing.Point(82, 194);
      this.lblDradera.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1188);
      this.lblDradera.Size = new System.Drawing.Size(187, 13);
      this.lblDradera.TabIndex = 5;
      this.lblDradera.Text = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1206);
      // 
      // frmInfoÜberbralavioChecker
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(439, 287);
      this.Controls.Add(this.lblDradera);
      this.Controls.Add(this.picDradera);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.linkKonfiguration);
      this.Controls.Add(this.lblInfo);
      this.Controls.Add(this.lblHeader);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1284))));
      this.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1308);
      this.ShowInTaskbar = false;
      this.Text = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(1368);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmInfoÜberbralavioChecker_FormClosing);
      this.Load += new System.EventHandler(this.FrmInfoÜberbralavioChecker_Load);
      ((System.ComponentModel.ISupportInitialize)(this.picDradera)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
