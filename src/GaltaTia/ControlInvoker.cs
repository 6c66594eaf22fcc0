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
      MethodCall call = new MethodCall(invoker, arguments);
      try
      {
        // Each Invoke enqueues one call and posts one ControlInvoke, so each callback takes
        // exactly one entry, in first-in-first-out order. The lock guards the queue, which worker
        // threads fill while the control's thread empties it.
        lock (argumentInvokeList)
          argumentInvokeList.Enqueue(call);
        control.Invoke(new EventHandler(ControlInvoke));
      }
      catch (Exception e)
      {
        string exceptionString = e.Message;
        // A call that never reached the control's thread is taken out again, so that no later
        // callback runs it in place of its own.
        lock (argumentInvokeList)
        {
          object[] rest = argumentInvokeList.ToArray();
          argumentInvokeList.Clear();
          foreach (object o in rest)
            if (o != call)
              argumentInvokeList.Enqueue(o);
        }
      }
    }

    private void ControlInvoke(object sender, EventArgs e)
    {
      // After Clear the queue can be empty when a posted callback runs; it then does nothing.
      MethodCall methodCall = null;
      lock (argumentInvokeList)
      {
        if (argumentInvokeList.Count > 0)
          methodCall = (MethodCall)argumentInvokeList.Dequeue();
      }
      if (methodCall != null)
      {
        methodCall.invoker.Invoke(methodCall.arguments);
      }
    }

    public void Clear()
    {
      lock (argumentInvokeList)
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
