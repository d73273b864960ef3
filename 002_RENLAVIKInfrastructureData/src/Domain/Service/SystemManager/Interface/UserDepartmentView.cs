using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 用户职位视图模型 
    /// </summary>
    public class UserDepartmentView: IModelState
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 头衔
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 部门编号
        /// </summary>
        public string DepartmentId { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 职位
        /// </summary>
        public string Duty { get; set; }
        /// <summary>
        /// 人员编号
        /// </summary>
        public string PersonId { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string HeadImg { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 组织名称
        /// </summary>
        public string OrganiseName { get; set; }
        /// <summary>
        /// 组织性质
        /// </summary>
        public string OrganiseNature { get; set; }
        /// <summary>
        /// 部门序号
        /// </summary>
        public int DepartmentOrderNo { get; set; }
        /// <summary>
        /// 组织编号
        /// </summary>
        public string OrganiseId { get; set; }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public ModelStateEnum Status { get; set; }
        /// <summary>
        /// 是否主管
        /// </summary>
        public int IsLeader { get; set; }
        /// <summary>
        /// 职位类型
        /// </summary>
        public string DutyType { get; set; }
        /// <summary>
        /// 组织名
        /// </summary>
        public string OrganiseText { get; set; }
        /// <summary>
        /// 部门名1L
        /// </summary>
        public string DepartmentText { get; set; }
        /// <summary>
        /// 是否是默认身份
        /// </summary>
        public int DefaultIdentity { get; set; }
        /// <summary>
        /// 所属职位序号
        /// </summary>
        public int DutyOrderNo { get; set; }

        /// <summary>
        /// The explicit implementation forwards to the public Status, so both views of it read and
        /// write the same value.
        /// </summary>
        ModelStateEnum IModelState.Status
        {
            get { return Status; }
            set { Status = value; }
        }
    }
}
