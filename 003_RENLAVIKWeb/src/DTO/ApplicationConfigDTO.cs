/*
 * Configuration record for one application: codes, kind, level, database name, integration mode,
 * owning organization, web root, enabled flag and state.
 */
using System.Runtime.Serialization;
using RENLAVIK.Web.Enums;

namespace RENLAVIK.Web.DTO
{
    /// <summary>
    /// The explicit namespace fixes the contract's XML namespace, which must match the other side's
    /// for members to be read; IsReference keeps shared references.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TAP.Interface.DTO.InfrastructureData")]
    public class ApplicationConfigDTO
    {
        [DataMember]
        public string AppCode { get; set; }

        [DataMember]
        public string AppKind { get; set; }

        [DataMember]
        public int AppLevel { get; set; }

        [DataMember]
        public string AppName { get; set; }

        [DataMember]
        public string Attributes { get; set; }

        [DataMember]
        public string BaseCode { get; set; }

        [DataMember]
        public string BusinessKind { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string DbName { get; set; }

        [DataMember]
        public string IntegrateMode { get; set; }

        /// <summary>
        /// Nullable, so a missing order stays null instead of becoming 0.
        /// </summary>
        [DataMember]
        public int? OrderNo { get; set; }

        [DataMember]
        public string OrgId { get; set; }

        [DataMember]
        public string Remark { get; set; }

        /// <summary>
        /// 应用是否启用
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }

        /// <summary>
        /// 获取应用的web站点根路径
        /// </summary>
        [DataMember]
        public string WebRoot { get; set; }

        [DataMember]
        public ApplicationConfigState State { get; set; }
    }
}
