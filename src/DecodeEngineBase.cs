using System;
using System.Collections;
using Agilent.SA.Dsp;
using Agilent.SA.Physics;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.Physics.InternalSource;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.SA.MAC
{
  /// <summary>
  /// Base for packet decoders created by DecodeEngineFactory. Callers run Init, then Execute, then
  /// OutputResults, and read and write through the shared variable collection rather than through
  /// arguments.
  /// </summary>
  public abstract class DecodeEngineBase : IDisposable
  {
    protected IVariables _variables;

    public DecodeEngineBase(IVariables variables)
    {
      _variables = variables;
    }
    /// <summary>		
    ///  Implementation of IDisposable.		
    /// </summary>		
    public void Dispose()
    {
      // Dispose(true) marks the engine disposed; suppressing finalization keeps the finalizer from
      // running it a second time.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected bool _disposed;
    /// <summary>
    /// Dispose method, which implements the IDisposable interface.
    /// </summary>
    /// <param name="disposing">Whether explicitly being called to clean up, true if yes; false to do finalized cleanup.</param>
    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls harmless; subclasses must call this base version so
      // the flag gets set.
      if (!_disposed)
      {
        _disposed = true;
      }
    }

    /// <summary>
    /// Destructor, in case Dispose isn't called.
    /// </summary>
    ~DecodeEngineBase()
    {
      // Do not re-create Dispose clean-up code here.
      // Calling Dispose(disposing: false) is optimal in terms of 
      // readability and maintainability.
      Dispose(disposing: false);
    }
    // Initialize the decoding parameters.
    public abstract bool Init();
    // Execute the decding step, take the input bit stream, process and get the decoded output bit.
    public abstract bool Execute();
    // Output the result according to the decoding profile.
    public abstract Hashtable OutputResults();
  }
}
