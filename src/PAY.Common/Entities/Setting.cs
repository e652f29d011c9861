/*
 * Holds one named setting whose Value is a string, grouped by Tag, so callers parse the value
 * themselves.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class Setting
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Tag { get; set; }
    }
}
