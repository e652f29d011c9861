using System.Collections.Generic;

namespace Core.Interface
{
    /// <summary>
    /// Data access for one entity type T; the key and filter values travel in a T.
    /// </summary>
    public interface IGenericADORepository<T>
    {
        int InsertData(T pDataModel);
        IEnumerable<T> SelectData(T pDataModel);
        IEnumerable<T> SelectAnyData(string pSELECT, string pWHERE, string pORDER, T pDataModel);
        int DeleteData(T pDataModel);
    }
}
