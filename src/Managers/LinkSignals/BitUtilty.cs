/*
 * Forces bit 9 of a 16-bit processing flag on and returns the flag with its other bits kept as
 * given. If anything throws while the flag is rebuilt, the input value comes back unchanged.
 */
using Garretor.Comms;
using System;
using System.Collections;
using System.Text;

namespace Garretor.CIM.Managers.LinkSignals
{
    public static class BitUtilty
    {
        public static ushort GetProcessingFlag(ushort bcProcessingFlag)
        {
            ushort dest = 0;
            try
            {
                // GetBytes gives two bytes, so the array has 16 bits. On a little-endian machine,
                // bit i of the array is bit i of the value. For example, an input of 1 comes back
                // as 513 (0x0201).
                BitArray bitarray = new BitArray(BitConverter.GetBytes(bcProcessingFlag));

                for (var i = 0; i < bitarray.Count; i++)
                {
                    // Bit 9 is set before the test below, so the result always carries 0x0200,
                    // whatever the input.
                    if (i == 9)
                    {
                        bitarray[i] = true;
                    }
                    if (bitarray[i] == true)
                    {
                        dest |= (ushort)(1 << i);
                    }
                }
            }
            catch (Exception)//初始化失败不影响程序运行
            {
                dest = bcProcessingFlag;
            }
            return dest;
        }
    }
}
