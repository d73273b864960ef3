/*
 * Maps an Organise to OrganiseDTO through AutoMapper, then adjusts the sort order and converts the
 * region grade with DistrictExtension's grade mapping.
 */
using AutoMapper;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    static internal class OrganiseExtension
    {
        public static OrganiseDTO ConvertToOrganiseDTO(this Organise data)
        {
            if (data == null)
            {
                return null;
            }
            OrganiseDTO item = Mapper.Map<OrganiseDTO>(data);
            // Regions with this property have OrderNo scaled by ten, e.g. 3 becomes 30.
            if (item.RegionProperty == "直管县")
            {
                item.OrderNo = item.OrderNo * 10;
            }
            item.RegionGrade = DistrictExtension.GetDistrictOutGrade(data.RegionGrade, data.RegionProperty);
            return item;
        }
    }
}
