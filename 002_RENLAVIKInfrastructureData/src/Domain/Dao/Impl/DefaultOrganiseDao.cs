/*
 * Adds organisations and derives organisation codes from the district table. A new organisation
 * takes its region fields, grade and order number from its enabled district. An administrative
 * (XingZheng) organisation is also linked into the hierarchy: its parent is the administrative
 * organisation of the super district, and the administrative organisations of child districts and
 * the ShiYe organisations of the same region are re-pointed to it. SetDbContext must run first,
 * since both methods read the db field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
	internal class DefaultOrganiseDao : IOrganiseDao, IDbContextConsumer<IOrganiseDao>
	{
		private IEfContext db;

		public string AddOrganise(string orgCode, string orgName, string orgAbbr, string orgNature, string districtCode, NameValueCollection extends = null)
		{
			// The district code is required; it is both the region key and the base of the default
			// order number.
			if (string.IsNullOrEmpty(districtCode))
			{
				throw ExceptionManager.Instance.CreateException(new ArgumentNullException("行政区划代码"), "添加机构时，行政区划代码为空。");
			}
			if (extends == null)
			{
				extends = new NameValueCollection();
			}
			// Convert fills optional fields from extends; the lines below overwrite id, status,
			// code, name, nature, abbreviation and region, so those keys in extends have no
			// effect.
			Organise organise = extends.Convert<Organise>();

			organise.Id = db.GetSeqNextVal("S_ORGANISE");
			organise.Status = ModelStateEnum.Enable.ToFormatString("D");
			organise.StatusTime = DateTime.Now;
			organise.Code = orgCode;
			organise.Name = orgName;
			organise.Nature = orgNature;
			organise.Abbr = orgAbbr;
			organise.RegionCode = districtCode;
			District district = (from x in db.List<District>()
			where x.Code == organise.RegionCode
			select x).Status(ModelStateEnum.Enable).FirstOrDefault<District>();
			// Only enabled districts count; an unknown or disabled code raises
			// EntityNotFoundException.
			if (district == null)
			{
				throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<District>(""), "没有找到对应行政区划代码的行政区信息。");
			}
			organise.Region = district.Name;
			organise.RegionCode = district.Code;
			organise.RegionAbbr = district.Abbr;
			organise.RegionGrade = district.Grade;
			organise.RegionProperty = district.Property;
			string grade = district.Grade;
			// District grade maps to organisation grade: provincial to 省厅, city to 市局, and county
			// to 区局 when the property is 区, otherwise 县局; any other grade leaves Grade as Convert
			// set it.
			if (grade == "省级")
			{
				organise.Grade = "省厅";
			}
			else if (grade == "市级")
			{
				organise.Grade = "市局";
			}
			else if (grade == "县级")
			{
				organise.Grade = (district.Property == "区") ? "区局" : "县局";
			}
			// The order number is one past the largest among enabled organisations of the region.
			// An empty region gives null, which falls back to region code × 100: region 370102
			// with no organisations gives 37010200, and with a maximum of 37010203 it gives
			// 37010204. int.Parse throws if the region code is not numeric.
			int? maxOrderNo = (from x in db.List<Organise>().Status(ModelStateEnum.Enable)
			where x.RegionCode == organise.RegionCode
			select (int?)x.OrderNo).Max<int?>();
			int defaultOrderNo = int.Parse(organise.RegionCode) * 100;
			organise.OrderNo = (maxOrderNo + 1).GetValueOrDefault(defaultOrderNo);
			if (organise.IsNature(OrganiseNature.XingZheng))
			{
				District superDistrict;
				// A 直管县 district takes its province as super district by keeping the first two
				// code digits, so 429004 becomes 420000; other districts follow SuperId.
				if (district.Property == "直管县")
				{
					string code = district.Code.Substring(0, 2);
					superDistrict = (from x in db.List<District>().Status(ModelStateEnum.Enable)
					where x.Code == code + "0000"
					select x).FirstOrDefault<District>();
				}
				else
				{
					superDistrict = db.List<District>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == district.SuperId);
				}
				if (superDistrict != null)
				{
					Organise superOrganise = db.List<Organise>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.RegionCode == superDistrict.Code && x.Nature == Organise.XingZheng);
					if (superOrganise != null)
					{
						organise.SuperId = superOrganise.Id;
					}
				}
				// The Id is already known from the sequence, so child organisations can point to
				// it before the new organisation is added to the set.
				List<string> childDistrictCodes = (from x in db.List<District>().Status(ModelStateEnum.Enable)
				where x.SuperId == district.Id
				select x.Code).ToList<string>();
				foreach (Organise childOrganise in (from x in db.List<Organise>().Status(ModelStateEnum.Enable)
				where childDistrictCodes.Contains(x.RegionCode)
				select x).IsNature(OrganiseNature.XingZheng).ToList<Organise>())
				{
					childOrganise.SuperId = organise.Id;
				}
				foreach (Organise shiYeOrganise in (from x in db.List<Organise>().Status(ModelStateEnum.Enable)
				where x.RegionCode == organise.RegionCode
				select x).IsNature(OrganiseNature.ShiYe).ToList<Organise>())
				{
					shiYeOrganise.SuperId = organise.Id;
				}
			}
			db.List<Organise>().Add(organise);
			return organise.Id;
		}

		public string CreateCode(string districtCode, OrganiseNature nature)
		{
			// Administrative organisations get the fixed suffix 210100, so 370102 gives
			// 370102210100, with no check for an existing code.
			if (nature == OrganiseNature.XingZheng)
			{
				return string.Format("{0}210100", districtCode);
			}
			// Other natures try suffixes 210101 to 210199 in order and return the first one not
			// used by an enabled organisation in the same region; if 370102210101 is taken,
			// 370102210102 is returned. After 99 taken codes it throws.
			for (int i = 1; i < 100; i++)
			{
				string code = string.Format("{0}2101{1}", districtCode, i.ToString().PadLeft(2, '0'));
				if ((from x in db.List<Organise>().Status(ModelStateEnum.Enable)
				where x.RegionCode == districtCode
				select x).All(x => x.Code != code))
				{
					return code;
				}
			}
			throw new ArgumentOutOfRangeException("无法自动生成机构编号！");
		}

		#region IDbContextConsumer<IOrganiseDao> 成员

		public IOrganiseDao SetDbContext(IEfContext db)
		{
			this.db = db;
			return this;
		}

		#endregion
	}
}
