/*
 * Lookup contract adding one query: lookups for a given tag name.
 */
using PAY.Common.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PAY.Common.Contracts
{
    public interface ILookupRepository : IRepository<Lookup>, IDisposable
    {
        List<Lookup> GetLookupListByTagName(string tagName);
    }
}
