/*
 * Defines an AutoMapper profile that turns metric database records into API models, renaming the
 * server and type fields and turning stored markers into nullable values.
 */
using AutoMapper;
using RealTime.Api.Models;
using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Helpers;
using Common.Infrastructure.Extensions;

namespace RealTime.Infrastructure.AutoMapperProfiles
{
    public class DB_API_Profile : Profile
    {
        public DB_API_Profile()
        {
            CreateMap<MetricDBModel, MetricApiModel>()
                    .ForMember(d => d.GridMetadataId, s => s.ServerId)
                    .ForMember(d => d.UserMetricId, s => (long?)(long)s.Type)
                    .ForMember(d => d.SequenceNumber, s => s.SequenceNumber == -1 ? (long?)null : (long?)s.SequenceNumber)
                    .ForMember(d => d.Color, s => s.Color.HasValue ? (long?)s.Color.Value : (long?)null)
                    .ForMember(d => d.UserMetricName, s => MetricHelper.GetServerMetricString(s.Type));
        }
    }
}
