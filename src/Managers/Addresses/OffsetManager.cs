/*
 * Maps an event's PLC address to an offset address string by finding an entry for its area whose
 * range holds the address, rebasing the address onto that entry's offset and formatting it with
 * ToHexString. The constructor picks which function the settable delegate holds: a null list or
 * one without non-null entries gives a function that returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Garretor.CIM.Extensions;

namespace Garretor.CIM.Managers.Addresses
{
    public class OffsetManager
    {
        private readonly List<dynamic> _addressOffset;
        public Func<dynamic, string, string> GetOffsetAddressValue { get; set; }
        public OffsetManager(List<dynamic> addressOffset)
        {
            GetOffsetAddressValue = OffsetAddress;

            this._addressOffset = addressOffset;

            if (addressOffset == null) { GetOffsetAddressValue = NoneOffsetAddress; return; }
            if (addressOffset.Count < 0) { GetOffsetAddressValue = NoneOffsetAddress; return; }

            var offsetCount = 0;
            foreach (var item in addressOffset)
                if (item != null) offsetCount++;

            if (offsetCount <= 0)
                GetOffsetAddressValue = NoneOffsetAddress;

        }
        private string NoneOffsetAddress(dynamic EventAddress, string format) => string.Empty;
       
        private string OffsetAddress(dynamic EventAddress, string format)
        {
            int plcAddress = EventAddress.Value.Address.Address;

            // The first matching entry wins, and both range ends are inclusive.
            var offsetEntry = _addressOffset.FirstOrDefault((q) => q.AreaType.Equals(EventAddress.Value.Area) && plcAddress >= q.StartRange && plcAddress <= q.EndRange);

            if (offsetEntry != null)
            {
                // For example, StartRange 100 and Offset 500 turn address 105 into 505.
                plcAddress = plcAddress - offsetEntry.StartRange + offsetEntry.Offset;
                return plcAddress.ToHexString(format);
            }
            else
            {              
                // An address outside every range gives the same empty result as having no entries.
                return string.Empty;
            }
            
        }

    }

}
