/*
 * Helpers for a control's drawing behaviour, all static and working on a passed-in control: one
 * sets a non-public Control property by reflection, and two call the Win32 WM_SETREDRAW message to
 * stop and restart painting, meant to be used as a pair.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

namespace GaltaTia
{
  class DrawingCtrl
  {
    public static class DrawingControl
    {
      [DllImport("user32.dll")]
      public static extern int SendMessage(IntPtr hWnd, Int32 wMsg, bool wParam, Int32 lParam);

      private const int WM_SETREDRAW = 11;

      public static void SetDoubleBuffered(System.Windows.Forms.Control control)
      {
        // Remote desktop sessions return early and leave the control unchanged.
        if (SystemInformation.TerminalServerSession)
          return;
        // Reflection is needed because the property is non-public; it is set to true on this one
        // instance only.
        typeof(Control).InvokeMember(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(10930), BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, control, new object[] { true });
      }

      public static void SuspendDrawing(Control control)
      {
        SendMessage(control.Handle, WM_SETREDRAW, false, 0);
      }

      public static void ResumeDrawing(Control control)
      {
        // Because painting was switched off, the control is refreshed so that it shows what
        // changed meanwhile.
        SendMessage(control.Handle, WM_SETREDRAW, true, 0);
        control.Refresh();
      }
    }
  }
}
