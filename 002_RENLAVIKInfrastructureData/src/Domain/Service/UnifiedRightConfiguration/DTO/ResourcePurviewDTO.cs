using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO
{
    /// <summary>
    /// 对资源附加的权限
    /// </summary>
    public class UserResourcePurview
    {
        public string Id { get; set; }

        public string UserName { get; set; }

        public string OrganiseName { get; set; }

        public string DepartmentName { get; set; }

        public ResourcePurviewDTO Resource { get; set; }
    }

    /// <summary>
    /// 对资源的附加权限
    /// </summary>
    public class ResourcePurviewDTO
    {
        /// <summary>
        /// The collections are created up front so callers can add to them without null checks.
        /// </summary>
        public ResourcePurviewDTO()
        {
            Purviews = new List<PurviewItem>();
            RightResourceItem = new UploadRightResourceItem();
        }
        /// <summary>
        /// 权限Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public UploadRightResourceItem RightResourceItem { get; set; }


        /// <summary>
        /// 资源的权限
        /// </summary>
        public IList<PurviewItem> Purviews { get; set; }

        /// <summary>
        /// 权限字符串
        /// </summary>
        public string Purview { get; set; }

        /// <summary>
        /// 权限拥有者主体的Id
        /// </summary>
        public string HostId { get; set; }

        /// <summary>
        /// 权限拥有者的类型
        /// </summary>
        public string HostType { get; set; }

    }

    /// <summary>
    /// 拥有附加信息的主体（角色，权限空间）
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Role))]
    public class CanInheritBase : ResourceOwnerBase
    {
        /// <summary>
        /// 主键
        /// </summary>
        [DataMember]
        public virtual string Id { get; set; }
    }

    /// <summary>
    /// 资源的拥有者
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(User))]
    [KnownType(typeof(CanInheritBase))]
    public class ResourceOwnerBase
    {
        /// <summary>
        /// 公共构造器
        /// </summary>
        protected ResourceOwnerBase()
        {
            // Derived owners get empty lists too. DataContract deserialisation skips constructors,
            // so deserialised instances get the lists from the payload instead.
            Inherits = new List<CanInheritBase>();
            ComputedResourcePurviews = new List<ResourcePurviewItem>();
            SelfResourcePurviews = new List<ResourcePurviewItem>();
        }

        /// <summary>
        /// 拥有者的名称
        /// </summary>
        public virtual string Name
        {
            // Name and OwnerType carry no DataMember, so they are not serialised; subclasses
            // override them.
            get { return string.Empty; }
        }

        /// <summary>
        /// 资源拥有者的类型
        /// </summary>
        public virtual string OwnerType
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 继承的资源权限组
        /// </summary>
        [DataMember]
        public IList<CanInheritBase> Inherits { get; set; }


        /// <summary>
        /// 汇总所有权限
        /// </summary>
        [DataMember]
        public IList<ResourcePurviewItem> ComputedResourcePurviews { get; set; }

        /// <summary>
        /// 自身的权限
        /// </summary>
        [DataMember]
        public IList<ResourcePurviewItem> SelfResourcePurviews { get; set; }
    }

    /// <summary>
    /// 对资源操作的权限项
    /// </summary>
    [DataContract(IsReference = true)]
    [System.Diagnostics.DebuggerDisplay("Operation={OperationTag}{OperationCn},Status={Status}")]
    public class PurviewItem
    {
        /// <summary>
        /// 权限标签
        /// </summary>
        [DataMember]
        public string OperationTag { get; set; }

        /// <summary>
        /// 权限名称
        /// </summary>
        [DataMember]
        public string OperationCn { get; set; }

        /// <summary>
        /// 权限状态 -1禁止 0 未设置 1允许
        /// </summary>
        [DataMember]
        public int Status { get; set; }
    }

    /// <summary>
    /// 资源的权限
    /// </summary>
    [DataContract(IsReference = true)]
    [System.Diagnostics.DebuggerDisplay("Name={RightResourceItem.Name},ResourceId={RightResourceItem.Id}")]
    public class ResourcePurviewItem
    {
        /// <summary>
        /// 公共构造器
        /// </summary>
        public ResourcePurviewItem()
        {
            Purviews = new List<PurviewItem>();
        }
        /// <summary>
        /// 资源归属Id
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// 资源的名称
        /// </summary>
        [DataMember]
        public UploadRightResourceItem RightResourceItem { get; set; }

        /// <summary>
        /// 资源的权限
        /// </summary>
        [DataMember]
        public IList<PurviewItem> Purviews { get; set; }
    }

    /// <summary>
    /// 角色类
    /// </summary>
    [DataContract(IsReference = true)]
    public class Role : CanInheritBase
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        [DataMember]
        public string RoleName { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public override string Name
        {
            get { return RoleName; }
        }

        /// <summary>
        /// 资源拥有者的类型
        /// </summary>
        public override string OwnerType
        {
            // This is the owner type code for roles.
            get { return "ROLE"; }
        }
    }

    /// <summary>
    /// 上报的资源
    /// </summary>
    [DataContract(IsReference = true)]
    public class UploadRightResourceItem
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        [DataMember]
        public string ResId { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 资源的父类Id
        /// </summary>
        [DataMember]
        public string SuperId { get; set; }

        /// <summary>
        /// 资源类型编码标识
        /// </summary>
        [DataMember]
        public string TypeTag { get; set; }

        /// <summary>
        /// 资源类型名称
        /// </summary>
        [DataMember]
        public string TypeName { get; set; }


        /// <summary>
        /// 子系统编码
        /// </summary>
        [DataMember]
        public string AppCode { get; set; }
    }


}
