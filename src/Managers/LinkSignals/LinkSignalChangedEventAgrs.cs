/*
 * Carries one signal bit and the state just read for it. The link-signal manager raises one of
 * these for every scheme member on each visible read, whether or not the bit changed.
 */
using System;

namespace Garretor.CIM.Managers.LinkSignals
{
    public class LinkSignalChangedEventAgrs<TLinkSignalBitScheme> : EventArgs
        where TLinkSignalBitScheme : Enum, new()
    {
        public TLinkSignalBitScheme LinkSignalBitScheme { get; set; }
        public bool NewSignal { get; set; }

        public LinkSignalChangedEventAgrs(TLinkSignalBitScheme linkSignalBitScheme, bool newSignal)
        {
            LinkSignalBitScheme = linkSignalBitScheme;
            NewSignal = newSignal;
        }
    }
}
