/*
 * Defines an attribute, usable only on properties, that carries a column's type, name, index and
 * length as settable values.
 */
using System;

namespace Garretor.CIM.Entities.WorkLayouts.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class JobDataAttribute: Attribute
    {
        public string ColType { get; set; } = null!;
        public string ColName { get; set; } = null!;
        public int ColIndex { get; set; }
        public int ColLength { get; set; }
    }
}
