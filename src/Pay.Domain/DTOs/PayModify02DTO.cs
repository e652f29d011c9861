using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// One row of Pay01.getData_PayModify02DTO, with the members of PayModify02DTO_exchNo.
    /// </summary>
    [Serializable]
    public class PayModify02DTO : PayModify02DTO_exchNo
    {
    }
}
