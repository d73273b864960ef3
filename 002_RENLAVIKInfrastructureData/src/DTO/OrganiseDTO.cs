/*
 * Carries one organisation's record between layers as a data contract: identity, contact, region,
 * nature, status and ordering fields, plus a display text taken from the abbreviation.
 */
using System;
using System.Runtime.Serialization;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.DTO
{
	/// <summary>
	/// IsReference makes DataContractSerializer write a shared instance once and refer back to it,
	/// so object identity survives a round trip.
	/// </summary>
	[DataContract(IsReference = true)]
	public class OrganiseDTO
	{
		[DataMember] public string Abbr { get; set; }
		[DataMember] public string Fax { get; set; }
		[DataMember] public string Grade { get; set; }
		[DataMember] public string OrganiseCode { get; set; }
		[DataMember] public string Id { get; set; }
		[DataMember] public string OrganiseName { get; set; }
		[DataMember] public string PostCode { get; set; }
		[DataMember] public string Addr { get; set; }
		[DataMember] public string Prop { get; set; }
		[DataMember] public string RegionName { get; set; }
		[DataMember] public string RegionCode { get; set; }
		[DataMember] public string RegionAbbr { get; set; }
		[DataMember] public string RegionProperty { get; set; }
		[DataMember] public string RegionGrade { get; set; }
		[DataMember] public OrganizationNature OrganiseNature { get; set; }
		[DataMember] public string Remark { get; set; }
		[DataMember] public ModelStateEnum Status { get; set; }
		[DataMember] public DateTime? StatusTime { get; set; }
		[DataMember] public string SuperId { get; set; }
		[DataMember] public string Tel { get; set; }
		[DataMember] public int OrderNo { get; set; }
		[DataMember] public string OrgDiagramId { get; set; }
		/// <summary>
		/// Not a DataMember, so it is never serialized; it reads Abbr and is null whenever Abbr is.
		/// </summary>
		public string Text => Abbr;
	}
}
