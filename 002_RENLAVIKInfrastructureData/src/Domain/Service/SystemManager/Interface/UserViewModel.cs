/*
 * Projects a Person entity into a user view that joins person, account and organise data.
 * CreateInstance fills what the person and its organise supply. It leaves the department and duty
 * fields at their defaults, apart from the placeholder order numbers. Status is held directly as
 * ModelStateEnum.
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
    /// 组织人员视图
    /// </summary>
    public class UserViewModel : IModelState, IViewModel<Person, UserViewModel>
    {
        /// <summary>
        /// 用户号
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 人员Id
        /// </summary>
        public string PersonId { get; set; }

        /// <summary>
        /// 所在组织Id
        /// </summary>
        public string OrganiseId { get; set; }


        public string UserName { get; set; }

        /// <summary>
        /// 头像地址
        /// </summary>
        public string HeadImg { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string PersonCode { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public string Idcd { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 电子邮件
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 职务。
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 账号id
        /// </summary>
        public string AccountId { get; set; }

        public string LoginId { get; set; }

        /// <summary>
        /// 岗位
        /// </summary>
        public string Duty { get; set; }

        /// <summary>
        /// 岗位排序号
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 是否领导岗位
        /// </summary>
        public bool IsLeader { get; set; }

        /// <summary>
        ///     岗位级别
        /// </summary>
        public string DutyRank { get; set; }

        /// <summary>
        /// 岗位排序号
        /// </summary>
        public int DutyOrderNo { get; set; }

        /// <summary>
        /// 是否当前岗位
        /// </summary>
        public bool DefaultDuty { get; set; }


        public string Addr { get; set; }

        public string DepartmentId { get; set; }

        public string DepartmentName { get; set; }

        public int DepartmentOrderNo { get; set; }

        public DateTime? EntryTime { get; set; }

        public string HouseTel { get; set; }

        public string IdentityKey { get; set; }

        public string OrganiseGrade { get; set; }

        public string OrganiseName { get; set; }

        /// <summary>
        /// Status is stored as the enum itself, so the IModelState implementation just passes it
        /// through.
        /// </summary>
        public ModelStateEnum Status { get; set; }

        ModelStateEnum IModelState.Status
        {
            get { return Status; }
            set { Status = value; }
        }

        #region IViewModel<Person,UserViewModel> 成员

        UserViewModel IViewModel<Person, UserViewModel>.CreateInstance(Person data, params object[] para)
        {
            // A null person yields a null view rather than an exception.
            if (data == null) return null;
            // Copy is given "Status" because the entity's Status is converted separately below.
            UserViewModel p = data.Copy<Person, UserViewModel>("Status");
            // Without account info, LoginId is an empty string rather than null.
            p.LoginId = data.AccountInfo != null ? data.AccountInfo.LoginId : string.Empty;
            // int.MaxValue order numbers place users with no department or position order set last
            // in an ascending sort, unless they are overwritten.
            p.DepartmentOrderNo = int.MaxValue;
            p.IsLeader = false;
            // data.Organise is dereferenced without a check, so it must be loaded.
            p.OrganiseGrade = data.Organise.Grade;
            p.OrganiseName = data.Organise.Name;
            p.PersonId = data.Id;
            // A new Guid is made on each call, so two views of the same person never share a
            // UserId.
            p.UserId = Guid.NewGuid().ToString();
            p.OrderNo = int.MaxValue;
            p.Status = data.Status.ConvertToStatusEnum();
            p.OrganiseText = data.Organise.Abbr;
            return p;
        }


        #endregion

        /// <summary>
        /// Filled from the organise abbreviation by CreateInstance.
        /// </summary>
        public string OrganiseText { get; set; }

        /// <summary>
        /// CreateInstance does not assign this.
        /// </summary>
        public string DepartmentText { get; set; }
    }
}
