/*
 * Plain data holder pairing a reflected PropertyInfo with its name and type, array and child
 * flags, and an associated object; it has no behaviour.
 */
using System;
using System.Reflection;

namespace Garretor.CIM.Managers.Addresses
{
    public class SetAddressModel
    {
        public PropertyInfo PropertyInfo { get; set; }

        public string PropertyName { get; set; }

        public Type PropertyType { get; set; }

        public bool IsArray { get; set; }

        public bool IsChild { get; set; }

        public object PropertyObject { get; set; }
    }
}
