/*
 * Maintains administrative district records: adding, editing, soft-deleting, lookups and ordering.
 * Each method opens and disposes its own database context, so no state is kept between calls
 * except the message center resolved when the service is built. Each change that succeeds is saved
 * once and then announced by sending a DistrictInfoUpdateMsg. Adding derives a district's order
 * number from the digit layout of its code. Editing copies the district's region fields onto the
 * enabled organisations in that region and re-links administrative organisations to the
 * organisation of the parent district.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Plus4MEF;
using TAP.Infrastructure.Dependency;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    internal class NativeDistrictService : IManageDistrictService, ISaveItemOrderService, ISoltetroComponent
    {
        /// <summary>
        /// Resolved once per instance and used by every write method to announce district changes
        /// after saving.
        /// </summary>
        private readonly IMsgCenter _msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();

        /// <summary>
        /// Takes the order number from the part of the code that identifies the district within its
        /// parent. For example, "110000" gives 11, "110100" gives 1, "110105" gives 5, and
        /// "110105001" gives 1.
        /// </summary>
        private int GetOrderNo(string districtCode)
        {
            // Both prefixes are taken before the length check, so a code shorter than four
            // characters throws ArgumentOutOfRangeException here.
            var provincePrefix = districtCode.Substring(0, 2);
            var cityPrefix = districtCode.Substring(0, 4);
            // Any length other than 6, 9 or 12 leaves this empty, and int.Parse then throws
            // FormatException.
            var orderNo = string.Empty;
            switch (districtCode.Length)
            {
                case 6:
                    // A six-digit code ending in four zeros is a top-level code, so its first two
                    // digits are the order.
                    if (districtCode == provincePrefix + "0000")
                    {
                        orderNo = provincePrefix;
                    }
                    else if (districtCode == cityPrefix + "00")
                    {
                        // A six-digit code ending in two zeros takes its middle two digits.
                        orderNo = cityPrefix.Substring(2, 2);
                    }
                    else
                    {
                        orderNo = districtCode.Substring(4, 2);
                    }
                    break;
                // Nine-digit and twelve-digit codes take their last three digits.
                case 9:
                    orderNo = districtCode.Substring(6, 3);
                    break;
                case 12:
                    orderNo = districtCode.Substring(9, 3);
                    break;
            }
            return int.Parse(orderNo);
        }

        /// <summary>
        /// Name and Code are required, and the code must not belong to an enabled district. LoginId
        /// is optional.
        /// </summary>
        string IManageDistrictService.AddDistrict(NameValueCollection rowData)
        {
            var filterRowData = new { Code = rowData["Code"], Name = rowData["Name"], LoginId = rowData["LoginId"] };
            if (string.IsNullOrEmpty(filterRowData.Name))
            {
                throw new ArgumentException("行政区名称不得为空");
            }
            if (string.IsNullOrEmpty(filterRowData.Code))
            {
                throw new ArgumentException("行政区划代码不得为空");
            }
            // This check uses its own context and counts only enabled districts, so a disabled
            // district with the same code does not block the add.
            if (((IManageDistrictService)this).CodeIsExists(filterRowData.Code))
            {
                throw new ArgumentOutOfRangeException("已存在相同编号的行政区，无法添加。");
            }

            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The sequence value is written into rowData before Convert, so the new entity
                // gets it as its Id.
                rowData["Id"] = context.GetSeqNextVal("S_DISTRICT");
                var district = rowData.Convert<District>();
                // Fails as GetOrderNo does when the code does not have one of the supported
                // lengths.
                district.OrderNo = this.GetOrderNo(district.Code);
                district.Status = ModelStateEnum.Enable.ToFormatString("D");
                district.StatusTime = DateTime.Now;
                context.List<District>().Add(district);

                // 超级管理员创建
                if (!string.IsNullOrEmpty(filterRowData.LoginId))
                {
                    // Only when a LoginId is given, a system manager account is created for the
                    // new district code under the district's name.
                    context.For<IAccountDao>().AddSystemManager(district.Name, filterRowData.LoginId, filterRowData.Code, null);
                }

                // Runs before SaveChanges, so anything it changes is saved together with the new
                // district and the account.
                context.For<IDistrictDao>().CheckRelation(district);

                context.SaveChanges();
                _msgCenter.SendMsg(this, new DistrictInfoUpdateMsg());
                return district.Id;
            }
        }

        /// <summary>
        /// Removes Code from the caller's collection before filling values, so the district keeps
        /// its code. Returns null, with nothing saved and no message sent, when no district has the
        /// given Id.
        /// </summary>
        string IManageDistrictService.ModifyDistrict(NameValueCollection rowData)
        {
            //暂时屏蔽了修改行政区包机构的代码
            rowData.Remove("Code");
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var id = rowData["Id"];
                var dis = context.Get<District>(x => x.Id == id);
                if (dis != null)
                {
                    dis.FillValue(rowData);

                    // Because the code cannot change, this finds the enabled organisations already
                    // in this district and refreshes their copies of its name, abbreviation, grade
                    // and property.
                    var similarOrgList = context.List<Organise>().Status(ModelStateEnum.Enable).Where(x => x.RegionCode == dis.Code).ToList();
                    foreach (var similarOrg in similarOrgList)
                    {
                        similarOrg.Region = dis.Name;
                        similarOrg.RegionAbbr = dis.Abbr;
                        similarOrg.RegionCode = dis.Code;
                        similarOrg.RegionGrade = dis.Grade;
                        similarOrg.RegionProperty = dis.Property;

                        // Only administrative organisations get a new parent, which is the
                        // administrative organisation of the parent district.
                        if (similarOrg.IsNature(OrganiseNature.XingZheng))
                        {
                            District superdis;
                            // A district with this property hangs directly under its province,
                            // found by turning the first two digits into a code ending in four
                            // zeros and requiring status "1".
                            if (dis.Property == "直管县")
                            {

                                var superCode = dis.Code.Substring(0, 2);

                                superdis = context.Get<District>(x => x.Code == superCode + "0000" && x.Status == "1");
                            }
                            else
                            {
                                // For other districts the parent is the enabled district named by
                                // SuperId.
                                superdis = context.List<District>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == dis.SuperId);
                            }

                            if (superdis != null)
                            {
                                // When the parent district exists but has no enabled
                                // administrative organisation, SuperId is cleared to an empty
                                // string. When the parent district is not found, SuperId is left
                                // unchanged.
                                var o = context.List<Organise>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.RegionCode == superdis.Code && x.Nature == Organise.XingZheng);
                                if (o != null)
                                {
                                    similarOrg.SuperId = o.Id;
                                }
                                else
                                {
                                    similarOrg.SuperId = "";
                                }
                            }
                        }
                    }

                    context.SaveChanges();
                    _msgCenter.SendMsg(this, new DistrictInfoUpdateMsg());
                    return dis.Id;
                }
            }
            return null;
        }

        /// <summary>
        /// Soft-deletes by setting the status to Disable. It throws when the Id is unknown or when
        /// an enabled organisation still uses the district's code.
        /// </summary>
        void IManageDistrictService.DeleteDistrict(string id)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var re = context.Get<District>(x => x.Id == id);
                if (re == null)
                {
                    throw new ArgumentOutOfRangeException("找不到对应Id的行政区");
                }
                if (context.List<Organise>().Status(ModelStateEnum.Enable).Any(x => x.RegionCode == re.Code))
                {
                    throw new ArgumentException(string.Format("无法删除，此行政区划下存在机构。"));
                }
                // The status change and the removal of the district's system managers are saved by
                // the single SaveChanges below.
                context.For<IDistrictDao>().SetDistrictStatus(ModelStateEnum.Disable, x => x.Id == id);
                //删除和区有关的系统管理员
                context.For<IAccountDao>().DeleteSystemManager(re.Code);
                context.SaveChanges();
                _msgCenter.SendMsg(this, new DistrictInfoUpdateMsg());
            }
        }

        DistrictViewModel IManageDistrictService.GetDistrict(string id)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.Get<District>(x => x.Id == id).ConvertViewModel<District, DistrictViewModel>();
            }
        }

        /// <summary>
        /// Counts only enabled districts, so names of disabled ones may be reused.
        /// </summary>
        bool IManageDistrictService.NameIsExists(string name)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<District>().Status(ModelStateEnum.Enable).Count(x => x.Name == name) > 0;
            }
        }

        bool IManageDistrictService.CodeIsExists(string code)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<District>().Status(ModelStateEnum.Enable).Count(x => x.Code == code) > 0;
            }
        }

        /// <summary>
        /// The ordering itself is done by StaticSaveItemOrder, and the change is then announced
        /// like the other writes.
        /// </summary>
        void ISaveItemOrderService.OrderItem(string superId, string[] orderIds)
        {
            StaticSaveItemOrder.OrderItem<District, string>(orderIds, 1);
            _msgCenter.SendMsg(this, new DistrictInfoUpdateMsg());
        }


        /// <summary>
        /// Returns the enabled districts whose SuperId equals id.
        /// </summary>
        IList<DistrictViewModel> IManageDistrictService.GetChildrenDistrict(string id, string[] grades)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var query = context.List<District>().Status(ModelStateEnum.Enable).Where(x => x.SuperId == id);
                // A null or empty grades array means no filter by grade.
                if (grades != null && grades.Any())
                {
                    query = query.Where(x => grades.Contains(x.Grade));
                }
                // The query runs first and conversion to view models happens in memory.
                return query.ToList().Select(x => x.ConvertViewModel<District, DistrictViewModel>()).ToList();
            }
        }

        /// <summary>
        /// Only enabled districts are returned, in no set order.
        /// </summary>
        IList<DistrictViewModel> IManageDistrictService.GetAllDistrict()
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<District>().Status(ModelStateEnum.Enable).ToList().Select(x => x.ConvertViewModel<District, DistrictViewModel>()).ToList();
            }
        }
    }
}
