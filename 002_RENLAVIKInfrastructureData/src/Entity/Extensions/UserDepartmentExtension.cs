/*
 * Turns a UserDepartment record, which links a person to a department, into the UserDTO and
 * UserViewModel shapes, pulling values from the person, the department and the organisation. Both
 * converters return null for null input. Users in a ShiYe-nature organisation are reported under
 * its parent organisation, with their own organisation kept in the Subordinate fields. Sort order
 * is packed into one int as department order times 10000 plus the user's own order, or
 * int.MaxValue when there is no department.
 */
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using System;

namespace RENLAVIK.InfrastructureData.Entity.Extensions {
	/// <summary>
	/// 类的扩展方法。
	/// </summary>
	public static class UserDepartmentExtension {
		#region internal method
		/// <summary>
        /// 转换为UserDTO。
        /// </summary>
        /// <param name="data">需要被转换的数据。</param>
        /// <returns>转换后的数据。</returns>
        internal static UserDTO ConvertToUserDTO(this UserDepartment data) {
            if (null == data) {
                return null;
            }
            Organise organize;
            // A person without an organisation gets a result only if the account is a
            // SystemManagerAccount, and then only Id and RegionCode are set; any other account
            // type yields null.
            if (null == data.Person.Organise) {
            	SystemManagerAccount sys = data.Person.AccountInfo as SystemManagerAccount; 
            	if(sys == null){
            		return null;
            	}
            	return new UserDTO() {
            		Id = data.Id,
            		RegionCode = sys.DistricCode
            	};
                
            } else if (data.Person.Organise.IsNature(OrganiseNature.ShiYe)) {
                //如果是事业单位,取他的父级组织
            	organize = data.Person.Organise.SuperOrganise;
                // A ShiYe organisation must have a parent, because the organisation fields below
                // are read from that parent. Without one, the method throws instead of returning
                // partial data.
                if (null == organize) {
                    throw TAP.Utility.Exceptions.ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException(),
                        string.Format("userid为{0}的UserDeparment记录对应的organise记录没有对应的superid的organise记录。此人所在的事业单位没有关联的行政机关。",
                        data.Id));
                }
            } else {
                organize = data.Person.Organise;
            }
            // Example: department OrderNo 3 and user OrderNo 12 give OrderNo 30012, while a user
            // without a department gets int.MaxValue and sorts after everyone. DutyOrderNo falls
            // back to 0 when unset.
            var userDto = new UserDTO {
                OrderNo = GetUserDtoOrderNo(data.OrderNo, data.Department),
                DepartmentId = data.DepartmentId,
                DepartmentName = data.Department == null ? null : data.Department.Name,
                DepartmentAbbr = data.Department == null ? null : data.Department.Abbr,
                PersonId = data.Person.Id,
                PersonName = data.Person.UserName,
                AccountId = data.Person.AccountId,
                PersonCode = data.Person.UserCode,
                Sex = data.Person.Sex,
                Idcd = data.Person.Idcd,
                Tel = data.Person.Tel,
                Room = data.Person.Room,
                Addr = data.Person.Addr,
                PostCode = data.Person.PostCode,
                Email = data.Person.Email,
                SuperId = data.Person.SuperId,
                Mobile = data.Person.Mobile,
                HouseTel = data.Person.HouseTel,
                Qq = data.Person.Qq,
                IdentityKey = data.Person.IdentityKey,
                Ip = data.Person.Ip,
                Ip2 = data.Person.Ip2,
                Oicq = data.Person.Oicq,
                EntryTime = data.Person.EntryTime,
                Status = data.Status.ConvertToStatusEnum(),
                Id = data.Id,
                //用户
                Duty = data.Duty,
                DutyOrderNo = data.DutyOrderNo ?? 0,
                DutyRank = data.Person.DutyRank,
                DutyType = data.DutyType,
                Title = data.Title,
                //组织机构信息
                OrganiseId = organize.Id,
                OrganiseGrade = organize.Grade,
                OrganiseCode = organize.Code,
                OrganiseName = organize.Name,
                OrganiseAbbr = organize.Abbr,
                OrganiseNature = organize.Nature,
                RegionCode = organize.RegionCode,
                RegionAbbr = organize.RegionAbbr,
                RegionGrade = organize.RegionGrade,
                RegionProperty = organize.RegionProperty,
                RegionName = organize.Region,
                HeadImg = data.Person.HeadImg,
                DefaultDuty = data.DefaultIdentity == 1
            };
            // Person.Organise is non-null here because the null case returned earlier. For ShiYe
            // users, the person's own organisation goes into the Subordinate fields while the main
            // organisation fields hold its parent.
            if (data.Person.Organise.IsNature(OrganiseNature.ShiYe)) {
                organize = data.Person.Organise;
                userDto.SubordinateOrganiseId = organize.Id;
                userDto.SubordinateOrganiseName = organize.Name;
                userDto.SubordinateOrganiseAbbr = organize.Abbr;
                userDto.SubordinateOrganiseCode = organize.Code;
            }
            return userDto;
        }
		
		/// <summary>
        /// 获取UserDTO属性OrderNo的值。
        /// </summary>
        /// <param name="userOrderNo">Userdepartment对象属性OrderNo的值。</param>
        /// <param name="department">对应的Department对象。</param>
        /// <returns>UserDto属性OrderNo的值。</returns>
        public static int GetUserDtoOrderNo(int userOrderNo, Department department) {
            // Grouping by department holds only while user order numbers stay below 10000: user 12
            // under department 3 gives 30012, which sorts after everything in department 2.
            if (department != null)
                return department.OrderNo * 10000 + userOrderNo;
            return int.MaxValue;
        }

        /// <summary>
        /// 获取UserDTO属性OrderNo的值。
        /// </summary>
        /// <param name="userOrderNo">Userdepartment对象属性OrderNo的值。</param>
        /// <param name="hasNoDepartment">userdepartment记录关联到的department记录是否不存在。</param>
        /// <param name="departmentOrderNo">Userdepartment对象属性OrderNo的值。</param>
        /// <returns>UserDto属性OrderNo的值。</returns>
        public static int GetUserDtoOrderNo(int userOrderNo, bool hasNoDepartment, int? departmentOrderNo) {
            // Same formula, with the department given by its order number. When hasNoDepartment is
            // false, departmentOrderNo must have a value, or .Value throws
            // InvalidOperationException.
            if (!hasNoDepartment)
                return departmentOrderNo.Value * 10000 + userOrderNo;
            return int.MaxValue;
        }

		/// <summary>
		///  转换为UserViewModel。
		/// </summary>
		/// <param name="data">需要被转换的数据。</param>
		/// <returns>转换后的数据。</returns>
		internal static UserViewModel ConvertToUserViewModel(this UserDepartment data){
			if(null == data) 
				return null;
			var model = new UserViewModel(){
				UserId = data.Id,
				PersonId = data.PersonId,
				OrganiseId = data.Person.OrganiseId,
				UserName = data.Person.UserName,
				PersonCode = data.Person.UserCode,
				Sex = data.Person.Sex,
				Idcd = data.Person.Idcd,
				Tel = data.Person.Tel,
				Mobile = data.Person.Mobile,
				Email = data.Person.Email,
				Title = data.Title,
				Duty = data.Duty
			};
			// Repeats the GetUserDtoOrderNo formula inline, so both converters sort users the same
			// way; a change to one must be mirrored in the other.
			model.OrderNo = data.Department == null ? int.MaxValue : data.Department.OrderNo * 10000 + data.OrderNo;
            model.DutyRank = data.DutyType;
            model.DutyOrderNo = data.DutyOrderNo ?? 0;
			model.DefaultDuty = data.DefaultIdentity == 1;
			model.Addr = data.Person.Addr;
			model.DepartmentId = data.DepartmentId;
			model.DepartmentName = data.Department == null ? string.Empty : data.Department.Name;
			// int.MaxValue here too puts users without a department last when sorted by department
			// order.
			model.DepartmentOrderNo = data.Department == null ? int.MaxValue : data.Department.OrderNo;
			model.EntryTime = data.Person.EntryTime;
			model.HouseTel = data.Person.HouseTel;
			model.IdentityKey = data.Person.IdentityKey;
			// A user with no organisation, such as a system manager, gets no organisation fields.
			model.OrganiseGrade = data.Person.Organise == null ? null : data.Person.Organise.Grade;
			model.OrganiseName = data.Person.Organise == null ? null : data.Person.Organise.Name;
			model.Status = data.Status.ConvertToStatusEnum();
			// Unlike the organisation fields, AccountInfo is read without a null check, so the
			// person must have account information here.
			model.LoginId = data.Person.AccountInfo.LoginId;
			model.AccountId = data.Person.AccountId;
			// Shows the department abbreviation, falls back to the full name when the abbreviation
			// is empty, and gives an empty string when there is no department.
			model.DepartmentText = data.Department == null ? string.Empty : (string.IsNullOrEmpty(data.Department.Abbr)?data.Department.Name:data.Department.Abbr);
			model.OrganiseText = data.Person.Organise == null ? null : data.Person.Organise.Abbr;
			model.HeadImg = data.Person.HeadImg;
			// True only when the department exists and its LeaderId equals this person's id.
			model.IsLeader = data.Department != null && data.Department.LeaderId == model.PersonId;
			model.DutyRank = data.Person.DutyRank;
			return model;
		}
		#endregion internal method
	}
}
