/*
 * Converts District entities into DistrictDTOs and rewrites each grade, both the district's own
 * and its superior's, from the stored grade form to the short output form via GetDistrictOutGrade,
 * which OrganiseExtension also calls.
 */
using RENLAVIK.InfrastructureData.DTO;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    public static class DistrictExtension
    {
        internal static DistrictDTO ConvertToDistrictDTO(this District data)
        {
            if (data == null)
            {
                return null;
            }
            DistrictDTO item = data.Copy<District, DistrictDTO>();

            // Superior fields are filled only when SuperDistrict is loaded; otherwise they keep
            // whatever Copy produced.
            if (data.SuperDistrict != null)
            {
                item.SuperCode = data.SuperDistrict.Code;
                item.SuperName = data.SuperDistrict.Name;
                item.SuperAbbr = data.SuperDistrict.Abbr;
                item.SuperGrade = data.SuperDistrict.Grade;
                item.SuperProperty = data.SuperDistrict.Property;
                item.SuperGrade = GetDistrictOutGrade(data.SuperDistrict.Grade, data.SuperDistrict.Property);
            }
            // The DTO's own Grade is replaced last, using the district's own Property for the
            // county split.
            item.Grade = GetDistrictOutGrade(data.Grade, data.Property);

            return item;
        }

        public static string GetDistrictOutGrade(string innerGrade, string property)
        {
            string grade;
            // The county grade is split by property, so ("县级", "区") yields "区" and any other
            // property yields "县".
            switch (innerGrade)
            {
                case "省级":
                    grade = "省";
                    break;
                case "市级":
                    grade = "市";
                    break;
                case "县级":
                    if (property == "区")
                    {
                        grade = "区";
                    }
                    else
                    {
                        grade = "县";
                    }
                    break;
                case "乡级":
                    grade = "乡";
                    break;
                case "村级":
                    grade = "村";
                    break;
                // Unlisted grades, null included, are returned unchanged rather than rejected.
                default:
                    grade = innerGrade;
                    break;
            }
            return grade;
        }
    }
}
