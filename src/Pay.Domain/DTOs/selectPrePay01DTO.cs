using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// One row of the Pay02 prepayment queries, with the members of ExchNoDTO.
    /// </summary>
    [Serializable]
    public class selectPrePay01DTO : ExchNoDTO
    {
    }
}
