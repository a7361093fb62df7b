using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using Agilent.SA.Physics.InternalSource;

namespace Agilent.SA.MAC
{
  /// <summary>
  /// Fallback engine for profiles without a decoder: every step succeeds and produces no output, so
  /// callers need no special case.
  /// </summary>
  public class DecodeEngine : DecodeEngineBase
  {
    public DecodeEngine(IVariables variables) : base(variables)
    {
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    public override bool Init()
    {
      // Do Nothing, prepare to decode
      return true;
    }
    public override bool Execute()
    {
      // Do Nothing, prepare to decode
      return true;
    }
    public override Hashtable OutputResults()
    {
      Hashtable resultTable = new Hashtable();
      // Do nothing, just return empty hashtable
      return resultTable;
    }
  }
}
