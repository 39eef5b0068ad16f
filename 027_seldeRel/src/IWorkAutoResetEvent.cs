/*
 * Wraps a System.Threading.AutoResetEvent behind the IfIWorkAutoResetEvent interface and forwards
 * each wait, set and reset call to it. The replaceable CreateInstance factory builds the wrapper;
 * assigning it substitutes another implementation for every later caller.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using dalveMexObjects;
using dalveMex;
using Interop.MIVONOR;

using evlaZa;

namespace seldeRel
{
  public class IWorkAutoResetEvent : IfIWorkAutoResetEvent
  {
    public AutoResetEvent AutoResetEvent { get; set; }

    public IWorkAutoResetEvent(AutoResetEvent o)
    {
      AutoResetEvent = o;
    }

    public bool WaitOne()
    {
      return AutoResetEvent.WaitOne();
    }

    public bool WaitOne(int nMilliSeconds)
    {
      return AutoResetEvent.WaitOne(nMilliSeconds);
    }

    public void Set()
    {
      AutoResetEvent.Set();
    }

    public void Reset()
    {
      AutoResetEvent.Reset();
    }

    public static Func<bool, IfIWorkAutoResetEvent> CreateInstance { get; set; } = (bool initialState) => new IWorkAutoResetEvent(new AutoResetEvent(initialState));
  }
}
