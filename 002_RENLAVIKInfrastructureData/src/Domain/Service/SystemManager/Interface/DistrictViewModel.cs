/*
 * Projects a District entity into a flat view that also carries the parent district's name.
 */
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    using Entity;
    using TAP.Infrastructure.Domain;
    using TAP.Utility;

    /// <summary>
    /// 行政区划视图
    /// </summary>
    public class DistrictViewModel : IViewModel<District, DistrictViewModel>
    {
        #region Implementation of IViewModel<District,DistrictViewModel>

        public string Name { get; set; }

        public string SuperName { get; set; }

        public string Code { get; set; }

        public string Id { get; set; }

        public string SuperId { get; set; }

        public int OrderNo { get; set; }

        public string Grade { get; set; }

        public string Property { get; set; }

        /// <summary>
        /// HasChild and SuperCode can be set only inside this assembly, and CreateInstance does not
        /// assign them.
        /// </summary>
        public bool HasChild { get; internal set; }

        public string SuperCode { get; internal set; }
        public string Abbr { get; set; }
        public string Oceanic { get; set; }
        public string Government { get; set; }

        DistrictViewModel IViewModel<District, DistrictViewModel>.CreateInstance(District data, params object[] para)
        {
            // Copy is given "Id", and Id is then assigned explicitly from the entity.
            DistrictViewModel node = data.Copy<District, DistrictViewModel>("Id");
            node.Id = data.Id;
            // SuperName stays null for a district whose parent is not loaded.
            node.SuperName = null;
            if (data.SuperDistrict != null)
            {
                node.SuperName = data.SuperDistrict.Name;
            }
            return node;
        }

        #endregion Implementation of IViewModel<District,DistrictViewModel>
    }
}
