/*
 * Runs frmMain in the application's one message loop, on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace GaltaTia
{
  static class Program
  {
    /// <summary>
    /// Startet das Hauptfenster.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new frmMain());
    }
  }
}
