/*
 * Carries one department, together with its parent and the name and abbreviation of its
 * organisation, as a serializable record. SuperDept and SuperId are two views of one private
 * field, so the parent travels under either name. Text picks a display label, and GetObjectData
 * writes the properties into a SerializationInfo by hand.
 */
using System;
using System.Runtime.Serialization;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.DTO {
    /// <summary>
    /// Department部门对应的数据传输类。
    /// </summary>
    [DataContract(IsReference = true)]
    public class DepartmentDTO {
        #region 属性
        /// <summary>
        /// Backing store shared by SuperDept and SuperId, so setting either changes both; it starts
        /// as an empty string rather than null.
        /// </summary>
        private string _superDept = string.Empty;
        /// <summary>
        /// 获取或设置Id。
        /// </summary>
        [DataMember]
        public string Id { get; set; }
        /// <summary>
        /// 获取或设置部门的名称。
        /// </summary>
        [DataMember]
        public string DepartmentName { get; set; }
        /// <summary>
        /// 获取或设置部门的排序。
        /// </summary>
        [DataMember]
        public int OrderNo { get; set; }
        /// <summary>
        /// 获取或设置部门的编号。
        /// </summary>
        [DataMember]
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 获取或设置部门的简称。
        /// </summary>
        [DataMember]
        public string Abbr { get; set; }
        /// <summary>
        /// 获取或设置部门的电话。
        /// </summary>
        [DataMember]
        public string Tel { get; set; }
        /// <summary>
        /// 获取或设置部门传真号。
        /// </summary>
        [DataMember]
        public string Fax { get; set; }
        /// <summary>
        /// 获取或设置部门领导。
        /// </summary>
        [DataMember]
        public string LeaderId { get; set; }
        /// <summary>
        /// 获取或设置部门的上级部门。
        /// </summary>
        [DataMember]
        public string SuperDept {
            get { return _superDept; }
            set { _superDept = value; }
        }
        /// <summary>
        /// 获取或设置部门是否有效状态。
        /// </summary>
        [DataMember]
        public ModelStateEnum Status { get; set; }
        /// <summary>
        /// 获取或设置部门的状态与修改时间。
        /// </summary>
        [DataMember]
        public DateTime? StatusTime { get; set; }
        /// <summary>
        /// 获取或设置部门属于的组织机构Id。
        /// </summary>
        [DataMember]
        public string OrganiseId { get; set; }
        /// <summary>
        /// 获取或设置部门属于组织机构名称。
        /// </summary>
        [DataMember]
        public string OrganiseName { get; set; }
        /// <summary>
        /// 获取或设置部门属于组织机构简称。
        /// </summary>
        [DataMember]
        public string OrganiseAbbr { get; set; }
        /// <summary>
        /// Kept beside the DepartmentKind enum with no conversion between them. The two are set and
        /// serialized independently, so they can disagree.
        /// </summary>
        [DataMember]
        public string DeptKind { get; set; }
        /// <summary>
        /// 获取或设置部门类型。
        /// </summary>
        [DataMember]
        public DepartmentKind DepartmentKind { get; set; }
        /// <summary>
        /// 获取或设置部门的上级部门Id。
        /// </summary>
        public string SuperId {
            // Has no DataMember, so the DataContractSerializer does not write it. The value still
            // travels through SuperDept, which reads the same field.
            get { return _superDept; }
            set { _superDept = value; }
        }
        /// <summary>
        /// 获取字典选项的文本。
        /// </summary>
        public string Text {
            // Prefers the abbreviation and falls back to the full name when Abbr is null or empty:
            // Abbr "" with DepartmentName "Finance" gives "Finance".
            get {
                if (!string.IsNullOrEmpty(Abbr)) {
                    return Abbr;
                }
                return DepartmentName;
            }
        }
        #endregion

        #region 公有方法

        /// <summary>
        /// Adds the properties to info one by one under their own names, 17 entries in all. Text is
        /// left out because it is derived, and the parent id is written twice, as SuperDept and as
        /// SuperId, with the same value. A property added to the class is not written here unless a
        /// line is added for it.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("Id", Id);
            info.AddValue("DepartmentName", DepartmentName);
            info.AddValue("OrderNo", OrderNo);
            info.AddValue("DepartmentCode", DepartmentCode);
            info.AddValue("Abbr", Abbr);
            info.AddValue("Tel", Tel);
            info.AddValue("Fax", Fax);
            info.AddValue("LeaderId", LeaderId);
            info.AddValue("SuperDept", SuperDept);
            info.AddValue("Status", Status);
            info.AddValue("StatusTime", StatusTime);
            info.AddValue("OrganiseId", OrganiseId);
            info.AddValue("OrganiseName", OrganiseName);
            info.AddValue("OrganiseAbbr", OrganiseAbbr);
            info.AddValue("DeptKind", DeptKind);
            info.AddValue("DepartmentKind", DepartmentKind);
            info.AddValue("SuperId", SuperId);
        }
        #endregion
    }
}
