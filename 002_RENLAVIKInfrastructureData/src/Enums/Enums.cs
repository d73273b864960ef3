/*
 * Shared enums for organisations, departments, record state, tree relations and components. Flags
 * enums put values on separate bits so they combine with |, while the plain enums hold one value
 * at a time.
 */
using System;

using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RENLAVIK.InfrastructureData.Enums
{
    /// <summary>
    /// Uses bits 0x01 and 0x02, unlike OrganiseNature's 0 and 1, so a cast between the two enums
    /// does not map values; All is 0x03.
    /// </summary>
    [Flags]
    public enum OrganizationNature
    {
        [EnumMember]
        Administraion = 0x01,
        [EnumMember]
        Institution = 0x02,
        [EnumMember]
        All=Administraion|Institution
    }


    /// <summary>
    /// 可用值为委托情况部分3种，该状态类型为调解委托上传使用，不单独整理常量
    /// </summary>
    [Flags]
    public enum PhraseInfoType
    {
        /// <summary>
        /// With [Flags], UnKnow = 0 is the no-bits value; Personal | Public is 3 and prints as
        /// "Personal, Public".
        /// </summary>
        [EnumMember]
        UnKnow = 0x00,
        [EnumMember]
        Personal = 0x01,
        [EnumMember]
        Public = 0x02
    }

    public enum DepartmentFunctionType
    {
        /// <summary>
        /// 业务
        /// </summary>
        Business = 0x00
    }

    /// <summary>
    /// All is 0x07, every named kind at once.
    /// </summary>
    [Flags]
    public enum DepartmentKind
    {
        /// <summary>
        /// 领导
        /// </summary>
        [EnumMember]
        Leading = 0x01,
        /// <summary>
        /// 业务部门
        /// </summary>
        [EnumMember]
        Bussness = 0x02,
        /// <summary>
        /// 隶属部门
        /// </summary>
        [EnumMember]
        Subordinate = 0x04,

        [EnumMember]
        All=Leading|Bussness|Subordinate
    }

    /// <summary>
    /// Not a flags enum; default(ModelStateEnum) is Disable because it is 0, and only Enable is
    /// positive.
    /// </summary>
    public enum ModelStateEnum
    {
        /// <summary>
        /// 删除
        /// </summary>
        [EnumMember]
        Del = -1,
        /// <summary>
        /// 无效
        /// </summary>
        [EnumMember]
        Disable = 0,
        /// <summary>
        /// 有效
        /// </summary>
        [EnumMember]
        Enable = 1,

        /// <summary>
        /// 未知
        /// </summary>
        [EnumMember]
        Unknow = -2

    }


    public enum PadWay
    {
        PadLeft=0x00,
        PadRight=0x01
    }
    /// <summary>
    /// StringEnumConverter makes Json.NET write these values by name, such as "Public", not by
    /// number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] 
    public enum AccessLevel
    {
       Public=0x01,
       Private=0x02
    }


    /// <summary>
    /// 应用系统（构件）状态
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] 
    public enum ApplicationConfigState
    {
        Enabled = 0x00,
        Disabled = 0x01
    }
    /// <summary>
    /// Not marked [Flags], though each value is zero or a separate bit.
    /// </summary>
    public enum TreeNodeRelationEnum
    {
        NoRelation=0x00,
        /// <summary>
        /// a是b的祖先，参数模式下，b是a的后代
        /// </summary>
        Ancestors = 0x01,
        /// <summary>
        /// a是b的后代，参数模式下，b是a的祖先
        /// </summary>
        Descendants = 0x02,
        /// <summary>
        /// a和b的父辈为同一个对象
        /// </summary>
        SameFather =0x10,
        /// <summary>
        /// a和b的祖先中，传在同一个对象
        /// </summary>
        SameAncestors = 0x20
    }

    /// <summary>
    /// Reuses the Ancestors and Descendants values of TreeNodeRelationEnum, so casts between the
    /// two enums keep meaning; Ancestors | Descendants is 3.
    /// </summary>
    [Flags]
    public enum TreeNodeRelationCheckMode
    {
        Ancestors = TreeNodeRelationEnum.Ancestors,
        Descendants = TreeNodeRelationEnum.Descendants
    }

    /// <summary>
    /// Not flags: BusinessCommonOperation is 3, the same bits as StepDoc | Flow, so values should
    /// not be combined.
    /// </summary>
    public enum ComponentUse
    {
        StepDoc = 0x01,
        Flow = 0x02,
        BusinessCommonOperation = 0x03
    }

    /// <summary>
    /// 组件存在形式
    /// </summary>
    public enum ComponentType
    {
        Dll = 0x01,               
        WebService = 0x02,
        Mef = 0x03,
        Wcf=0x04,
        Webapi=0x05
    }

    public enum SystemRoles
    { 
        CommonUserId=99,
        SuperAdmin =98,
        SoltetroDeveloper=97,
        OrganiseManagerId=96

    }
}
