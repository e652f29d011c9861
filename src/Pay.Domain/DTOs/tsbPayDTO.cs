using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// Transfer object of Pay.Domain.tsbPay, with the same members.
    /// </summary>
    [Serializable]
    public class tsbPayDTO : tsbPay
    {
    }
}
