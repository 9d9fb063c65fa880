/*
 * Combinable option-update bits Readers, Institution and Phrases, where All is zero and sets no
 * bit.
 */
using System;

namespace EEGReportControl
{
    [FlagsAttribute]
    public enum TOptionUpdate
    {
        All       = 0,

        Readers   = 0x1,

        Institution = 0x2,

        Phrases   = 0x4

    }
}
