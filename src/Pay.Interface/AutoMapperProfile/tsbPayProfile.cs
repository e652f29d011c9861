/*
 * Registers AutoMapper maps in both directions between tsbPay and tsbPayDTO, so an injected mapper
 * can convert either type into the other using AutoMapper's default member-name matching.
 */
using AutoMapper;
using Pay.Domain.DTOs;
using Pay.Domain;


namespace Pay.Interface.AutoMapperProfile
{
    /// <summary>
    /// 應付帳款主檔 類別封裝對映
    /// </summary>
    public class tsbPayProfile : Profile
    {
        public tsbPayProfile()
        {
            CreateMap<tsbPay, tsbPayDTO>();
            CreateMap<tsbPayDTO, tsbPay>();
        }
    }
}
