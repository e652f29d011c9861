/*
 * Reads the budget source code table. The service runs one parameterless SELECT ordered by orgCode
 * through DataBaseExt and turns the rows into codBgtOriginDTO objects with ToList<T>; the selected
 * column names are the same as the DTO's properties.
 */
using System;
using System.Collections.Generic;
using codBgtOriginT.Domain.DTOs;
using codBgtOriginT.Interface.Service;
using MyLibrary;
using shareFunction01;

namespace codBgtOriginT.Domain.DTOs
{
    /// <summary>One budget source (經費來源) from codBgtOrigin: its code and name.</summary>
    [Serializable]
    public class codBgtOriginDTO
    {
        public string orgCode { get; set; }
        public string orgName { get; set; }
    }
}

namespace codBgtOriginT.Interface.Service
{
    public interface IcodBgtOriginService
    {
        /// <summary>Every budget source, in code order.</summary>
        IEnumerable<codBgtOriginDTO> SelectAllData();
    }
}

namespace codBgtOriginT.Service
{
    public class codBgtOriginService : IcodBgtOriginService
    {
        public IEnumerable<codBgtOriginDTO> SelectAllData()
        {
            // There is no filter, so every row comes back. Keep the selected columns named like
            // the DTO's properties.
            return DataBaseExt.SelectQueryData("SELECT orgCode, orgName FROM codBgtOrigin ORDER BY orgCode").ToList<codBgtOriginDTO>();
        }
    }
}
