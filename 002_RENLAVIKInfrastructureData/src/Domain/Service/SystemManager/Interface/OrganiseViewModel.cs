/*
 * Projects an Organise entity into a flat view that shows its name, code and nature under
 * Organise-prefixed names. It also maps the string Status to ModelStateEnum through IModelState.
 */
using System;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    using Entity;
    using Entity.Extensions;
    using Enums;
    using InfrastructureData.Entity;
    using TAP.Infrastructure.Domain;
    using TAP.Utility;

    /// <summary>
    /// 组织机构视图
    /// </summary>
    public class OrganiseViewModel : IViewModel<Organise, OrganiseViewModel>, IModelState
    {
        /// <summary>
        /// A read-only alias of OrganiseName, so it follows whatever CreateInstance or a caller
        /// puts there.
        /// </summary>
        public string Text { get { return this.OrganiseName; } }

        public string Id { get; set; }

        public string OrganiseCode { get; set; }

        public string OrganiseName { get; set; }

        public string OrganiseNature { get; set; }

        public string Abbr { get; set; }

        public string SuperId { get; set; }

        public string Tel { get; set; }

        public string Fax { get; set; }

        public string Addr { get; set; }

        public string PostCode { get; set; }

        public string Grade { get; set; }

        public string Remark { get; set; }

        public string Status { get; set; }

        public DateTime? StatusTime { get; set; }

        public string Region { get; set; }

        public string RegionCode { get; set; }

        public string RegionAbbr { get; set; }

        public string RegionProperty { get; set; }

        public string RegionGrade { get; set; }

        public string Prop { get; set; }

        public string OrgReplace { get; set; }

        public int OrderNo { get; set; }

        public string Delegation { get; set; }

        #region IViewModel<Organise,OrganiseViewModel> Members

        OrganiseViewModel IViewModel<Organise, OrganiseViewModel>.CreateInstance(Organise data, params object[] para)
        {
            // Copy fills the matching properties first, and the three prefixed ones are then set
            // from Name, Code and Nature. The other properties get only what Copy supplies.
            OrganiseViewModel model = data.Copy<Organise, OrganiseViewModel>();
            model.OrganiseName = data.Name;
            model.OrganiseCode = data.Code;
            model.OrganiseNature = data.Nature;
            return model;
        }

        #endregion IViewModel<Organise,OrganiseViewModel> Members

        /// <summary>
        /// Reads convert the stored string and writes store the enum formatted with "D", so Status
        /// and the interface value stay in step.
        /// </summary>
        ModelStateEnum IModelState.Status
        {
            get
            {
                return this.Status.ConvertToStatusEnum();
            }
            set
            {
                this.Status = value.ToFormatString("D");
            }
        }
    }
}
