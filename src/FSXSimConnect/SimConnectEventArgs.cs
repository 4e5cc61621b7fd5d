/*
 * Two immutable event-argument types: one carries an event number with an integer parameter, the
 * other carries a variable index with its new double value.
 */
using System;

namespace FSXSimConnect
{
  public class SimEventEventArgs : EventArgs
  {
    public SimEventEventArgs(int evt, int prm)
    {
      Event = evt;
      Param = prm;
    }
    public int Event { get; private set; }
    public int Param { get; private set; }
  }
  public class VarChangedEventArgs : EventArgs
  {
    public VarChangedEventArgs(int idx, double val)
    {
      Index = idx;
      Value = val;
    }
    public int Index { get; private set; }
    public double Value { get; private set; }
  }
}
