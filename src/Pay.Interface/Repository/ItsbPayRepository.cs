using Core.Interface;
using Pay.Domain;

namespace Pay.Interface.Repository
{
    /// <summary>
    /// Data access of tsbPay rows.
    /// </summary>
    public interface ItsbPayRepository : IGenericADORepository<tsbPay>
    {
    }
}
