/*
 * Holds one code-and-description entry keyed by a Guid Id, with a free-text Tag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PAY.DataAccess.Model
{
    public partial class Lookup
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
    }
}
