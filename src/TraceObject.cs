/*
 * Holds a trace's record, with its trigger, level and condition texts and its recorded variables,
 * and packs a place in one of those texts into a single long and back; that place is a variable
 * index, an input field and a character offset, and this long is how a cross-reference position
 * names the text it points into.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
  public class TraceObject
  {
    public TraceObject()
    {
      Record = new TraceRecord();
    }

    public ITraceRecord Record { get; }

    // Bits 0 to 15 hold the offset, bits 16 to 23 the input field and bits 24 and up the variable
    // index plus one, so -1 (trigger, level and condition fields) is 0.
    public static long EncodePosition(int nVar, InputPosition inputPos, short nOffset)
    {
      // For example, variable 2, field PosVariableName (3) and offset 0 give (3 << 24) | (3 << 16)
      // = 50528256; the ushort cast keeps a negative offset from setting the upper bits.
      return ((long)(nVar + 1) << 24) | ((long)inputPos << 16) | (ushort)nOffset;
    }

    public static bool DecodePosition(long position, out int nVar, out InputPosition inputPos, out short nOffset)
    {
      nVar = (int)(position >> 24) - 1;
      inputPos = (InputPosition)((position >> 16) & 0xFF);
      nOffset = (short)(position & 0xFFFF);
      // The out values are set even when false comes back, which happens for a negative position
      // or for an undefined field such as 9.
      return position >= 0 && Enum.IsDefined(typeof(InputPosition), inputPos);
    }
  }

  public enum InputPosition
  {
    PosTriggerVariable,
    PosLevelVariable,
    PosCondition,
    PosVariableName,
  }

  public interface ITraceRecord
  {
    string stTriggerVariable { get; set; }
    string stTriggerLevel { get; set; }
    string stCondition { get; set; }
    IList<TraceVariable> VariableList { get; }
  }

  public class TraceRecord : ITraceRecord
  {
    public string stTriggerVariable { get; set; } = "";
    public string stTriggerLevel { get; set; } = "";
    public string stCondition { get; set; } = "";
    public IList<TraceVariable> VariableList { get; } = new List<TraceVariable>();
  }

  /// <summary>A recorded variable.</summary>
  public class TraceVariable
  {
    public TraceVariable(string stVariableName)
    {
      this.stVariableName = stVariableName;
    }

    public string stVariableName { get; set; }
  }
}
