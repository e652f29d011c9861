using Pay.Domain;
using Pay.Domain.DTOs;
using AutoMapper;

namespace Pay.Interface.AutoMapperProfile
{
    public class tsbPayProfile: Profile
    {
        protected override void Configure()
        {
            // Both directions are registered so conversions work either way between entity and
            // DTO.
            Mapper.CreateMap<tsbPay, tsbPayDTO>();
            Mapper.CreateMap<tsbPayDTO, tsbPay>();
        }
    }
}
