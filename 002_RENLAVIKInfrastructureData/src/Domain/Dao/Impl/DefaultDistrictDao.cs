/*
 * Keeps the district hierarchy in step with six-digit codes, where XX0000 is a province, XXXX00 a
 * city and any other code a county. CheckRelation points a district at its enabled parent and its
 * enabled children at it, SetDistrictStatus changes status in bulk and DeleteDistrict removes
 * rows. The context arrives through the explicit SetDbContext, which must run before any other
 * call.
 */
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
    /// <summary>
    /// 默认 DistrictDao
    /// </summary>
    internal class DefaultDistrictDao : IDistrictDao, IDbContextConsumer<IDistrictDao>
    {
        private IEfContext _db;
        /// <summary>
        /// Links to under from by setting its SuperId to from's Id; nothing else is copied.
        /// </summary>
        private void CopySuperProperty(District to, District from)
        {
           to.SuperId = @from.Id;
        }

        /// <summary>
        /// 设置行政区上下级关系
        /// </summary>
        /// <param name="root"></param>
        public void CheckRelation( District root)
        {
            if (root == null)
            {
              throw ExceptionManager.Instance.CreateException(new System.ArgumentOutOfRangeException(nameof(root)),
                    "检查行政区上下级关系时，居然传入了空的行政区实体。");
            }
            // A null code throws NullReferenceException and a code shorter than four characters
            // makes Substring throw.
            var provincePrefix = root.Code.Substring(0, 2);
            var provinceCode = provincePrefix + "0000";
            var cityPrefix = root.Code.Substring(0, 4);
            var code = root.Code;
            // "0" marks no parent; it stays when no enabled parent is found, and always for a
            // province.
            root.SuperId = "0";
            // Province case: root 320000 adopts enabled six-digit codes 32xx00 such as 320100, but
            // not itself (ends 0000) and not counties like 320101.
            if (code.Substring(2) == "0000")
            {
                //本身是省级
                var cities = _db.List<District>(x => x.Code.Length == 6
                        && x.Code.StartsWith(provincePrefix)
                        && x.Code.EndsWith("00")
                        && !x.Code.EndsWith("0000"))
                    .Status(ModelStateEnum.Enable)
                    .ToList();
                //需要成为下级的市级行政区
                foreach (var d in cities)
                {
                    //所有市级设置SuperId为省级。
                    CopySuperProperty(d, root);
                }
                 // Only this branch saves; the city and county branches leave their changes for
                 // the caller to save.
                 _db.SaveChanges();
                return;
            }
            // Reached only when not a province, so ending 00 means a city: 320100 takes parent
            // 320000 and adopts 3201xx codes not ending 00.
            if (code.Substring(4) == "00")
            {
                //如果本身为市级，则将同前2位的省级作为上级
                var super = _db.List<District>(x => x.Code.Length == 6 && x.Code == provinceCode)
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault();

                if (super != null)
                {
                    CopySuperProperty(root, super);
                }
                // Counties are matched by the four-digit city prefix and a final pair other than
                // 00, so the city itself is excluded.
                var counties = _db.List<District>(x => x.Code.Length == 6
                                                         && x.Code.StartsWith(cityPrefix)
                                                         && !x.Code.EndsWith("00"))
                    .Status(ModelStateEnum.Enable)
                    .ToList();
                //需要成为下级的县级行政区
                foreach (var d in counties)
                {
                    CopySuperProperty(d, root);
                }
            }
            else
            {
                // County case: 110105 gives cityPrefix 1101 and looks for parent 110100.
                var super = _db.List<District>(x => x.Code.Length == 6 && x.Code == cityPrefix + "00")
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault();
                if (super != null)
                {
                    CopySuperProperty(root, super);
                }
                //如果本身为县级，则将code以自身code开头的乡级的上级设置成自身
                var towns = _db.List<District>(x => x.Grade == "乡级"
                                                    && x.Code.StartsWith(code))
                  .Status(ModelStateEnum.Enable)
                  .ToList();
                // Towns are found by grade and by codes starting with the full county code, not by
                // code length.
                foreach (var d in towns)
                {
                    CopySuperProperty(d, root);
                }
            }
        }

      
		/// <summary>
		/// 设置行政区信息状态
		/// </summary>
		/// <param name="status"></param>
		/// <param name="whereFunc">状态下列行政区信息</param>
		public void SetDistrictStatus(ModelStateEnum status, Expression<System.Func<District, bool>> whereFunc)
        {
            // Every district matching the filter gets the new status; nothing here calls
            // SaveChanges.
            var districts = _db.List<District>().Where(whereFunc).ToList();
            foreach (var district in districts)
            {
                district.Status = status.ToFormatString("D");
                // Within each pass, any enabled district whose SuperId equals its own Id is reset
                // to "0", the no-parent marker.
                foreach (var t in _db.List<District>().Status(ModelStateEnum.Enable).Where(x => x.SuperId == x.Id).ToList())
                {
                    t.SuperId = "0";
                }
            }
        }

        /// <summary>
        /// 删除行政区信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="code"></param>
        public void DeleteDistrict(string id, string code )
        {
            // Matches by id or by code, so one call can remove two different rows.
            var entities = _db.List<District>().Where(x => x.Id == id || x.Code == code).ToList();
            _db.List<District>().RemoveRange(entities);      
        }

        /// <summary>
        /// Explicit implementation, reachable only through IDbContextConsumer&lt;IDistrictDao&gt;;
        /// _db stays null until it runs.
        /// </summary>
        IDistrictDao IDbContextConsumer<IDistrictDao>.SetDbContext(IEfContext context)
        {
            _db = context;
            return this;
        }
	}
}
