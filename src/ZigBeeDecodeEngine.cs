/*
 * Locates and checks one packet in a burst of demodulated bits for ZigBee or ZWave, reading its
 * settings from the shared variables. Init must run first and succeed: it picks the spreading
 * code, start-of-frame pattern and preamble, and sizes the sync search window. Execute uses those
 * fields to find the frame, turn chips into bits in DecodeBitsBV, read the length field and run
 * the frame check, reporting the outcome through IsDecodePacketFailed. OutputResults returns an
 * empty table.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using Agilent.SA.Physics.InternalSource;

namespace Agilent.SA.MAC
{
  public class ZigBeeDecodeEngine : DecodeEngineBase
  {
    public ZigBeeDecodeEngine(IVariables variables) : base(variables)
    {
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    /// <summary>
    /// These fields are set by Init and read by Execute. Init clears them first, so no value from
    /// an earlier configuration survives a new call.
    /// </summary>
    private int nBytesPblForSync = 0;
    private int spreadingCodeLen = 0;
    private int searchLen = 0;
    private bool[,] spreadingCode = null;
    private bool[] sfdOrSof = null;
    private bool[] preamble = null;
    public override bool Init()
    {
      nBytesPblForSync = 0;
      spreadingCodeLen = 0;
      searchLen = 0;
      spreadingCode = null;
      sfdOrSof = null;
      preamble = null;
      int bitsPerBytes = 8;
      int halfByte = 1;
      if ((string)_variables[DigitalDemodCommon.NameStrings.RadioStandard].Value == "ZigBee")
      {
        int bitsPerChip;
        if ((string)_variables[DigitalDemodCommon.NameStrings.FlexModulationFormat].Value == "OQPSK")// 2450 MHz
        {
          bitsPerChip = 4;
          if ((string)_variables[DigitalDemodCommon.NameStrings.SpreadCode].Value == "Bits32")
          {
            spreadingCodeLen = 32;
            spreadingCode = DDemodDspUtils.zigBeeSpdCode32;
            sfdOrSof = DDemodDspUtils.zigBeeSfd32;
            preamble = DDemodDspUtils.zigBeePbl32;
          }
          else if ((string)_variables[DigitalDemodCommon.NameStrings.SpreadCode].Value == "Bits16")
          {
            spreadingCodeLen = 16;
            spreadingCode = DDemodDspUtils.zigBeeSpdCode16;
            sfdOrSof = DDemodDspUtils.zigBeeSfd16;
            preamble = DDemodDspUtils.zigBeePbl16;
          }
          else
            return false;
        }
        else if ((string)_variables[DigitalDemodCommon.NameStrings.FlexModulationFormat].Value == "BPSK")// 868 & 916 MHz
        {
          bitsPerChip = 1;
          spreadingCodeLen = 15;
          spreadingCode = DDemodDspUtils.zigBeeSpdCode15;
          sfdOrSof = DDemodDspUtils.zigBeeSfd15;
          preamble = DDemodDspUtils.zigBeePbl15;
        }
        else
          return false;
        int nBytesPbl = 4;
        nBytesPblForSync = 2;
        int halfSfdLen = nBytesPbl - nBytesPblForSync + halfByte;
        // Integer arithmetic runs left to right, with halfSfdLen = 4 - 2 + 1 = 3. OQPSK with the
        // 32-chip code gives 3 * 8 / 4 * 32 = 192, the 16-chip code gives 96, and BPSK gives 3 * 8
        // / 1 * 15 = 360.
        searchLen = halfSfdLen * bitsPerBytes / bitsPerChip * spreadingCodeLen;
      }
      else if ((string)_variables[DigitalDemodCommon.NameStrings.RadioStandard].Value == "ZWave")
      {
        if ((string)_variables[DigitalDemodCommon.NameStrings.DataRate].Value == "R1")
        {
          spreadingCodeLen = 2;
          spreadingCode = DDemodDspUtils.zWaveSpdCode2;
          sfdOrSof = DDemodDspUtils.zWaveSofR1;
          preamble = DDemodDspUtils.zWavePblR1;
        }
        else if ((string)_variables[DigitalDemodCommon.NameStrings.DataRate].Value == "R2" || (string)_variables[DigitalDemodCommon.NameStrings.DataRate].Value == "R3")
        {
          spreadingCodeLen = 1;
          spreadingCode = null;
          sfdOrSof = DDemodDspUtils.zWaveSofR2R3;
          preamble = DDemodDspUtils.zWavePblR2R3;
        }
        else
          return false;

        ArraySegmentEx<float> burstResult = (ArraySegmentEx<float>)_variables[DigitalDemodCommon.NameStrings.BurstDemodBitsBV].Value;
        if (burstResult == null)
          return false;
        int delayByte = 10;
        int delayBits = burstResult.Length - delayByte * bitsPerBytes * spreadingCodeLen; // Ignore delayByte bytes
        nBytesPblForSync = 8;
        // For example, at R1 with a 1000-value burst, delayBits = 1000 - 10*8*2 = 840 and
        // searchLen = 840 - 7*8*2 = 728; at R2 or R3 the same burst gives 920 and 864. Bursts of
        // 272 values or fewer at R1 (136 at R2 or R3) leave searchLen at zero or below.
        searchLen = delayBits - (nBytesPblForSync - halfByte) * bitsPerBytes * spreadingCodeLen;
      }
      else
        return false;
      return true;
    }

    public override bool Execute()
    {
      ArraySegmentEx<float> burstDemodBits = (ArraySegmentEx<float>)_variables[DigitalDemodCommon.NameStrings.BurstDemodBitsBV].Value;
      ArraySegmentEx<float> decodeBits = (ArraySegmentEx<float>)_variables[DigitalDemodCommon.NameStrings.DecodeBitsBV].Value;
      _variables[DigitalDemodCommon.NameStrings.IsDecodePacketFailed].Value = true;
      bool bFound;
      int startIdx = 0;
      bFound = DDemodDspUtils.frameSync(burstDemodBits, preamble, sfdOrSof, searchLen, nBytesPblForSync, ref startIdx);
      if (!bFound)
        return false;
      // Adjust the start index, the preamble and SFD were removed from the result.
      startIdx += sfdOrSof.Length;

      // decodeBits is read below from index 0, so the decoded output must begin at the packet
      // header.
      bFound = DDemodDspUtils.chip2Bit(burstDemodBits, startIdx, spreadingCode, spreadingCodeLen, decodeBits);
      if (!bFound)
        return false;

      // Ignore the 'length' field, use result psducLen. An indeed physical layer data length should be >= psducLen.
      int psdulen = 0;
      int bitsPerBytes = 8;
      int bitsBeforePsdu = 8;
      int delayBits = 16;
      bool fcsPass = false;
      ushort initRemainder = 0;
      int fcsLen = 8;
      if ((string)_variables[DigitalDemodCommon.NameStrings.RadioStandard].Value == "ZigBee")
      {
        for (int n = 0; n < 7; n++)
        {
          // The ZigBee length is seven bits, least significant first: bits 1,0,1,0,0,0,0 give 5.
          // The crc16 check then covers 5 * 8 - 16 = 24 bits starting at bit 8.
          psdulen += ((int)decodeBits[n]) << n;
        }
        initRemainder = 0;
       bFound = DDemodDspUtils.crc16(decodeBits, bitsBeforePsdu, psdulen * bitsPerBytes  - delayBits, initRemainder, ref fcsPass);
      }
      else
      {
        int index = 7 * bitsPerBytes;
        for (int n = 0; n < bitsPerBytes; n++)
        {
          // The ZWave length is the eighth byte, most significant bit first from bit 56: bits
          // 00010100 give 20.
          psdulen += ((int)decodeBits[index + n]) << (bitsPerBytes - 1 - n);
        }
        if ((string)_variables[DigitalDemodCommon.NameStrings.DataRate].Value == "R3")
        {
          initRemainder = 0x1D0F;
          // R3 seeds crc16 with 0x1D0F over psdulen * 8 - 16 bits from bit 0. R1 and R2 instead
          // use fcs8 over psdulen * 8 - 8 bits.
          bFound = DDemodDspUtils.crc16(decodeBits, 0, psdulen * bitsPerBytes - delayBits, initRemainder, ref fcsPass);
        }
        else
          bFound = DDemodDspUtils.fcs8(decodeBits, 0, psdulen * bitsPerBytes - fcsLen, ref fcsPass);
      }
      // The failure flag follows the check result. The return value only reports whether the check
      // call itself succeeded.
      _variables[DigitalDemodCommon.NameStrings.IsDecodePacketFailed].Value = !fcsPass;
      return bFound;
    }
    public override Hashtable OutputResults()
    {
      Hashtable resultTable = new Hashtable();
      // Nothing to do, wait to fill all stuff to output
      return resultTable;
    }
  }
 }
