using System;
using System.Windows.Forms;
using System.Collections;

namespace GaltaTia
{
  /// <summary>
  /// Queues calls and runs them one at a time on the thread that owns the control.
  /// </summary>
  public class ControlInvoker
  {
    private Control control;
    private Queue argumentInvokeList;

    public ControlInvoker(Control control)
    {
      argumentInvokeList = new Queue();
      this.control = control;
    }

    public void Invoke(MethodCallInvoker invoker, params object[] arguments)
    {
      try
      {
        // Each Invoke enqueues one call and posts one ControlInvoke, so each callback takes
        // exactly one entry, in first-in-first-out order.
        argumentInvokeList.Enqueue(new MethodCall(invoker, arguments));
        control.Invoke(new EventHandler(ControlInvoke));
      }
      catch (Exception e)
      {
        string exceptionString = e.Message;
      }
    }

    private void ControlInvoke(object sender, EventArgs e)
    {
      // After Clear the queue can be empty when a posted callback runs; it then does nothing.
      if (argumentInvokeList != null && argumentInvokeList.Count > 0)
      {
        MethodCall methodCall = (MethodCall)argumentInvokeList.Dequeue();
        if (methodCall != null)
        {
          methodCall.invoker.Invoke(methodCall.arguments);
        }
      }
    }

    public void Clear()
    {
      argumentInvokeList.Clear();
    }

    private class MethodCall
    {
      public MethodCallInvoker invoker;
      public object[] arguments;

      public MethodCall(MethodCallInvoker invoker, object[] arguments)
      {
        this.invoker = invoker;
        this.arguments = arguments;
      }
    }
  }
}
