/*
 * Holds one named string setting, keyed by a Guid Id, with a Tag field.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class Setting
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Tag { get; set; }
    }
}
