/*
 * Holds a code and description pair, grouped by a Tag string that ILookupRepository queries by tag
 * name.
 */
using System;
using System.Linq;

namespace PAY.Common.Entities
{
    public partial class Lookup
    {
        public System.Guid Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
    }
}
