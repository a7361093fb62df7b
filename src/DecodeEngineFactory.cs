using System.Diagnostics.CodeAnalysis;

namespace Agilent.SA.MAC
{
  public static class DecodeEngineFactory
  {
    // Create a object according to the decoding profile.
    /// <summary>
    /// Creates a decoding engine.
    /// </summary>
    /// <param name="profile">Input decoding profile.</param>
    /// <param name="variables">Input variables.</param>
    /// <returns>Output decoding engine.</returns>
    public static DecodeEngineBase GetDecodeEngine(string profile, IVariables variables)
    {
      // Any profile other than "ZigBee", including null, gets the no-op engine, so callers never
      // receive null. ZWave is decoded only through the "ZigBee" profile, which then branches on
      // the radio standard.
      switch (profile)
      {
        case "ZigBee":
          return new ZigBeeDecodeEngine(variables);
        default:
          return new DecodeEngine(variables);
      }
    }
  }
}
