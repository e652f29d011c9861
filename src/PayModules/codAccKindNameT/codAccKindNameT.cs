/*
 * Reads the account kind code table. The service runs one parameterless, ordered SELECT through
 * DataBaseExt and turns the rows into codAccKindNameDTO objects with ToList<T>; the selected
 * column names are the same as the DTO's property names.
 */
using System;
using System.Collections.Generic;
using codAccKindNameT.Domain.DTOs;
using codAccKindNameT.Interface.Service;
using MyLibrary;
using shareFunction01;

namespace codAccKindNameT.Domain.DTOs
{
    /// <summary>One account kind (經常門/資本門) from codAccKindName: its code and name.</summary>
    [Serializable]
    public class codAccKindNameDTO
    {
        public string accKind { get; set; }
        public string accKindName { get; set; }
    }
}

namespace codAccKindNameT.Interface.Service
{
    public interface IcodAccKindNameService
    {
        /// <summary>Every account kind, in code order.</summary>
        IEnumerable<codAccKindNameDTO> SelectAllData();
    }
}

namespace codAccKindNameT.Service
{
    public class codAccKindNameService : IcodAccKindNameService
    {
        public IEnumerable<codAccKindNameDTO> SelectAllData()
        {
            // There is no filter, so every row of codAccKindName comes back. Keep the column list
            // matching the DTO's property names.
            return DataBaseExt.SelectQueryData("SELECT accKind, accKindName FROM codAccKindName ORDER BY accKind").ToList<codAccKindNameDTO>();
        }
    }
}
