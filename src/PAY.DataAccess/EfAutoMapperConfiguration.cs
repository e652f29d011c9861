/*
 * Sets up the static AutoMapper configuration that the repositories use. Configure makes one
 * Mapper.Initialize call that registers EfAutoMapperProfile and then any extra profiles given to
 * the constructor. The profile declares paired maps between the Entity Framework model classes and
 * the shared Common types. Each repository's ConvertToEntity and ConvertToModel call Mapper.Map
 * with these maps, so Configure has to run before any conversion.
 */
using AutoMapper;
using PAY.Common.Contracts;
using PAY.Common.Entities;

namespace PAY.DataAccess
{
    using PAY.DataAccess.Model;

    public class EfAutoMapperConfiguration : IAutoMapperConfiguration
    {
        /// <summary>
        /// Extra profiles, added after the data-access profile. A constructor call with no
        /// arguments gives an empty array, so Configure then registers only EfAutoMapperProfile.
        /// </summary>
        private readonly Profile[] _otherProfiles;

        public EfAutoMapperConfiguration(params Profile[] otherProfiles)
        {
            _otherProfiles = otherProfiles;
        }

        public void Configure()
        {
            Mapper.Initialize(x =>
            {
                // The built-in profile goes first, followed by the extra profiles in the order
                // they were passed.
                x.AddProfile<EfAutoMapperProfile>();
                foreach (var profile in _otherProfiles)
                    x.AddProfile(profile);
            });
        }
    }

    public class EfAutoMapperProfile : Profile
    {
        public EfAutoMapperProfile()
        {
            // Each type pair is mapped in both directions, so entities can be read from the model
            // and written back to it.
            CreateMap<AspNetUser, AppUser>();
            CreateMap<AppUser, AspNetUser>();
            CreateMap<GetUserList_Result, Common.Model.AppUserModel>();
            CreateMap<Common.Model.AppUserModel, GetUserList_Result>();
            CreateMap<Model.Employee, Common.Entities.Employee>();
            CreateMap<Common.Entities.Employee, Model.Employee>();
            // An unqualified name such as Lookup resolves to PAY.DataAccess.Model, because that
            // using sits inside the namespace and takes precedence over the outer
            // PAY.Common.Entities import. Each pair therefore maps model to common, then common to
            // model.
            CreateMap<Lookup, Common.Entities.Lookup>();
            CreateMap<Common.Entities.Lookup, Model.Lookup>();
            CreateMap<LeaveRequest, Common.Entities.LeaveRequest>();
            CreateMap<Common.Entities.LeaveRequest, Model.LeaveRequest>();
            CreateMap<Setting, Common.Entities.Setting>();
            CreateMap<Common.Entities.Setting, Model.Setting>();
            CreateMap<OvertimeRequest, Common.Entities.OvertimeRequest>();
            CreateMap<Common.Entities.OvertimeRequest, Model.OvertimeRequest>();
            CreateMap<Holiday, Common.Entities.Holiday>();
            CreateMap<Common.Entities.Holiday, Model.Holiday>();
            CreateMap<TimeEntry, Common.Entities.TimeEntry>();
            CreateMap<Common.Entities.TimeEntry, Model.TimeEntry>();
            CreateMap<TimeSummary, Common.Entities.TimeSummary>();
            CreateMap<Common.Entities.TimeSummary, Model.TimeSummary>();
            CreateMap<TimeCard, Common.Entities.TimeCard>();
            CreateMap<Common.Entities.TimeCard, Model.TimeCard>();
            CreateMap<PayrollPeriod, Common.Entities.PayrollPeriod>();
            CreateMap<Common.Entities.PayrollPeriod, Model.PayrollPeriod>();
            CreateMap<PayrollAccount, Common.Entities.PayrollAccount>();
            CreateMap<Common.Entities.PayrollAccount, Model.PayrollAccount>();
            CreateMap<PayrollAdjustment, Common.Entities.PayrollAdjustment>();
            CreateMap<Common.Entities.PayrollAdjustment, Model.PayrollAdjustment>();
        }
    }
}
