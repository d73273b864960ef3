/*
 * Projects a Department entity, with its organise, leader and function records, into a flat view.
 * It also exposes the view's string Status as a ModelStateEnum through IModelState.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    using Entity;
    using Entity.Extensions;
    using Enums;
    using InfrastructureData.Entity;
    using TAP.Infrastructure.Domain;
    using TAP.Utility;

    /// <summary>
    /// 机构视图
    /// </summary>
    public class DepartmentViewModel : IModelState, IViewModel<Department, DepartmentViewModel>
    {
        public DepartmentViewModel()
        {
            // Starts with an empty list, so a view built directly rather than through
            // CreateInstance still has a non-null business list.
            DepartmentBusinesses = new List<string>();
        }

        public string OrganiseId { get; set; }

        public string OrganiseName { get; set; }

        public string OrganiseNature { get; set; }

        public string Id { get; set; }

        public string DepartmentName { get; set; }

        public int OrderNo { get; set; }

        public string DepartmentCode { get; set; }

        public string Abbr { get; set; }

        public string DeptKind { get; set; }

        public string Tel { get; set; }

        public string Fax { get; set; }

        public string LeaderId { get; set; }

        public string LeaderName { get; set; }

        public IList<string> DepartmentBusinesses { get; set; }

        public string Status { get; set; }

        public string IsLeading { get; set; }

        public string SuperId { get; set; }

        /// <summary>
        /// Reads convert the stored string to the enum; writes store the enum formatted with "D".
        /// </summary>
        ModelStateEnum IModelState.Status
        {
            get { return Status.ConvertToStatusEnum(); }
            set { Status = value.ToFormatString("D"); }
        }

        #region Implementation of IViewModel<Department,DepartmentViewModel>

        DepartmentViewModel IViewModel<Department, DepartmentViewModel>.CreateInstance(Department data, params object[] para)
        {
            DepartmentViewModel node = data.Copy<Department, DepartmentViewModel>();
            node.DepartmentName = data.Name;
            node.Id = data.Id;
            node.DepartmentCode = data.Code;
            // data.Organise is dereferenced without a check, so it must be loaded; a missing
            // Leader only leaves LeaderName null.
            node.OrganiseName = data.Organise.Name;
            node.OrganiseNature = data.Organise.Nature;
            node.SuperId = data.SuperId;
            node.LeaderName = data.Leader != null ? data.Leader.UserName : null;
            // IsLeading reads DeptKind as filled by Copy, so this must run after Copy. Only the
            // exact kind 领导部门 gives "1"; every other kind gives "0".
            node.IsLeading = (node.DeptKind == "领导部门" ? "1" : "0");
            // Replaces the list with the FunctionValue of Business-type functions only; other
            // function types are dropped.
            node.DepartmentBusinesses = data.DepartmentFunctions
                .Where(x => x.FunctionType == DepartmentFunctionType.Business)
                .Select(x => x.FunctionValue)
                .ToList();
            return node;
        }

        #endregion Implementation of IViewModel<Department,DepartmentViewModel>
    }
}
