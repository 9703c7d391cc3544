/*
 * Groups the six device address packets one link-signal manager needs. Four are read (Get) and two
 * are written (Set), split between the upstream link and the downstream link. The manager casts
 * each packet's DataInput to TAddress, so every packet it uses must be non-null and hold an
 * address of that type.
 */
using Garretor.Comms.Communicators.Addresses;

namespace Garretor.CIM.Managers.LinkSignals
{
    /// <summary>
    /// TAddress is the communicator's address type. The packet stores nothing else and does no
    /// checks.
    /// </summary>
    public class LinkSignalAddressesPacket<TAddress>
    {
        /// <summary>
        /// 上游信号(IT)
        /// </summary>
        public DirectAddressPacket<TAddress> UpstreamLink_UpstreamSignalGet { get; set; }

        /// <summary>
        /// 下游信号(IDT)
        /// </summary>
        public DirectAddressPacket<TAddress> UpstreamLink_DownstreamSignalSet { get; set; }

        /// <summary>
        /// 下游信号(OT)
        /// </summary>
        public DirectAddressPacket<TAddress> UpstreamLink_DownstreamSignalGet { get; set; }

        /// <summary>
        /// 上游信号(ODT)
        /// </summary>
        public DirectAddressPacket<TAddress> DownstreamLink_UpstreamSignalSet { get; set; }

        /// <summary>
        /// 上游信号(IT)
        /// </summary>
        public DirectAddressPacket<TAddress> DownstreamLink_UpstreamSignalGet { get; set; }

        /// <summary>
        /// 下游信号(OT)
        /// </summary>
        public DirectAddressPacket<TAddress> DownstreamLink_DownstreamSignalGet { get; set; }
    }
}
