/*
 * Bit flags for ways two channels can differ; each value is a distinct bit, so flags combine with
 * OR.
 */
using System;


namespace EegAnalyzers
{
   using System;
 
   internal enum ChannelDifference
   {
      Name = 0x1,
      Type = 0x2,
      UvPerBit = 0x4,
      UvPerMm = 0x8,
      LoFilter = 0x10,
      HiFilter = 0x20,
      NotchFilter = 0x40,
      Color = 0x80,
      SampleRate = 0x100
   }
}
