/*
 * Maintains two lookup tables: code types, and the code entries that belong to a type through a
 * matching TypeName. Each method opens its own context from DbFactory and disposes it on return,
 * so no entity or query result outlives a call. Reads map entities to view models. Writes build or
 * fill entities from a NameValueCollection, check required fields and duplicates, call
 * SaveChanges, and then send a CodeInfoUpdateMsg for each affected TypeName through the message
 * center. Reordering hands the ids to StaticSaveItemOrder and then notifies each type it touched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using TAP.Infrastructure.Dependency;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using TAP.Utility;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
	class NativeManageCodeService:IManageCodeService, ISoltetroComponent
	{
		/// <summary>
		/// Resolved once when the instance is created, and shared by every write method to announce
		/// changes after they are saved.
		/// </summary>
		private readonly IMsgCenter _msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();

		#region CodeType

		IList<CodeTypeViewModel> IManageCodeService.GetAllCodeType()
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// ToList loads the rows before Select, so ConvertViewModel runs on loaded entities
				// rather than inside the query.
				return db.List<CodeType>().ToList().Select(x => x.ConvertViewModel<CodeType, CodeTypeViewModel>()).ToList();
			}
		}

        IList<CodeTypeViewModel> IManageCodeService.GetCodeTypesByDbName(string dbName)
		{
            // Unlike the other methods, this one reads from the named database, and it sorts by
            // OrderNo.
            using (var db = DbFactory.Instance.GetDbContext(dbName))
			{
				return db.List<CodeType>().OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertViewModel<CodeType, CodeTypeViewModel>()).ToList();
			}
		}

		IList<CodeTypeViewModel> IManageCodeService.GetCodeTypesByAppCode(string appCode)
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
                return db.List<CodeType>(x => x.AppCode == appCode).OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertViewModel<CodeType, CodeTypeViewModel>()).ToList();
			}
		}

		IList<CodeInfoViewModel> IManageCodeService.GetCodeInfosByTypeName(string typeName)
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
                return db.List<CodeInfo>(x => x.TypeName == typeName).OrderBy(x => x.CodeOrder).ToList().Select(x => x.ConvertViewModel<CodeInfo, CodeInfoViewModel>()).ToList();

			}
		}
        CodeTypeViewModel IManageCodeService.GetCodeType(string id)
        {
			// CodeType keys are decimal and CodeInfo keys are int, so each lookup parses the id to
			// its own key type.
			var idd= id.To<decimal>();
			using (var db = DbFactory.Instance.GetDbContext())
			{
				return db.Get<CodeType>(x => x.Id == idd).ConvertViewModel<CodeType, CodeTypeViewModel>();
			}
		}

		CodeInfoViewModel IManageCodeService.GetCodeInfo(string id)
		{
			var idd = id.To<int>();
			using (var db = DbFactory.Instance.GetDbContext())
			{
				return db.Get<CodeInfo>(x => x.Id == idd).ConvertViewModel<CodeInfo, CodeInfoViewModel>();
			}
		}

		void IManageCodeService.AddCodeType(NameValueCollection data)
		{
			// Dropping any client-sent Id keeps Convert from setting the key; the key comes from
			// the sequence below.
			data.Remove("Id");
			var codetype = data.Convert<CodeType>();

			// An empty AppCode becomes "Main" before the duplicate check, so both the check and
			// the stored row use "Main".
			if (string.IsNullOrEmpty(codetype.AppCode))
			{
				codetype.AppCode = "Main";
			}
			if (string.IsNullOrEmpty(codetype.TypeName))
			{
				throw new ArgumentNullException("codetype.TypeName is null");
			}
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// Uniqueness is per AppCode and TypeName pair, so two AppCodes may share a
				// TypeName; modify and delete account for this.
				if (db.List<CodeType>(x => x.AppCode == codetype.AppCode && x.TypeName == codetype.TypeName).Any())
					throw new ArgumentException(string.Format("字典[{0}]已存在", codetype.TypeName));

				// The key is taken from the CodeType sequence and then converted to the decimal
				// key type.
				codetype.Id = db.GetSeqNextVal<CodeType>().To<decimal>();
                db.List<CodeType>().Add(codetype);
				db.SaveChanges();

				// Sent only after SaveChanges succeeds, so listeners that reload the type see the
				// new row.
				_msgCenter.SendMsg(this, new CodeInfoUpdateMsg
				{
					CodeTypeName = codetype.TypeName
				});
			}
		}
        void IManageCodeService.ModifyCodeType(NameValueCollection data)
		{
			if (string.IsNullOrEmpty(data["Id"]))
			{
				throw new ArgumentNullException("Id is null");
			}
			var idd=data["Id"].To<decimal>();
			using (var db = DbFactory.Instance.GetDbContext())
			{
				var codetype = db.Get<CodeType>(x => x.Id == idd);
				if (codetype == null)
				{
					throw new ArgumentException("没有找到对应id的codeType");
				}

				// This overwrites the fields present in data. A new TypeName must be unused in the
				// AppCode, as on add; the entries follow it unless another type keeps the old name.
				// The messages name the new TypeName, and the old one when it changed.
				var oldTypeName = codetype.TypeName;
				// FillValue changes the tracked entity, so the SaveChanges below persists whatever
				// fields data carried.
				codetype.FillValue(data);
				if (codetype.TypeName != oldTypeName)
				{
					// The row itself is excluded, so a type that keeps its own name cannot clash
					// with itself.
					if (db.List<CodeType>(x => x.AppCode == codetype.AppCode && x.TypeName == codetype.TypeName && x.Id != idd).Any())
						throw new ArgumentException(string.Format("字典[{0}]已存在", codetype.TypeName));
					if (!db.List<CodeType>(x => x.TypeName == oldTypeName && x.Id != idd).Any())
					{
						foreach (var codeinfo in db.List<CodeInfo>(x => x.TypeName == oldTypeName).ToList())
						{
							codeinfo.TypeName = codetype.TypeName;
						}
					}
				}
				db.SaveChanges();

				// The old name is announced so that anything keyed by it can drop it; the new name
				// is announced next.
				if (codetype.TypeName != oldTypeName)
				{
					_msgCenter.SendMsg(this, new CodeInfoUpdateMsg
					{
						CodeTypeName = oldTypeName
					});
				}
				_msgCenter.SendMsg(this, new CodeInfoUpdateMsg
				{
					CodeTypeName = codetype.TypeName
				});
			}
		}
        void IManageCodeService.DeleteCodeType(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("id is null");
			}
			var idd = id.To<decimal>();
			using (var db = DbFactory.Instance.GetDbContext())
			{
				var codetype = db.Get<CodeType>(x => x.Id == idd);
				if (codetype == null)
				{
					throw new ArgumentException("没有找到对应id的codeType");
				}
				// Entries are linked to their type by TypeName, not by Id. They are removed first
				// so that the single SaveChanges below deletes the type together with all its
				// entries, unless a type of another AppCode keeps that TypeName and so the entries.
				if (!db.List<CodeType>(x => x.TypeName == codetype.TypeName && x.Id != idd).Any())
				{
					// ToList takes a snapshot before the loop, so removing entries does not change
					// the sequence being enumerated.
					foreach (var codeinfo in db.List<CodeInfo>(x => x.TypeName == codetype.TypeName).ToList())
					{
						db.List<CodeInfo>().Remove(codeinfo);
					}
				}
                db.List<CodeType>().Remove(codetype);
                db.SaveChanges();

				// The removed entity is still in memory, so its TypeName can still be read for the
				// message.
				_msgCenter.SendMsg(this, new CodeInfoUpdateMsg
				{
					CodeTypeName = codetype.TypeName
				});
			}
		}

		#endregion

		#region CodeInfo

		void IManageCodeService.AddCodeInfo(NameValueCollection data)
		{
			// As with types, the key comes from a sequence and not from the posted data.
			data.Remove("Id");
			var code = data.Convert<CodeInfo>();
			if (string.IsNullOrEmpty(code.TypeName))
			{
				throw new ArgumentNullException("code.TypeName is null");
			}
			if (string.IsNullOrEmpty(code.CodeName))
			{
				throw new ArgumentNullException("code.CodeName is null");
			}
			if (string.IsNullOrEmpty(code.CodeValue))
			{
				throw new ArgumentNullException("code.CodeValue is null");
			}
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// CodeName must be unique within a TypeName. For example, a second "M" in type
				// "Gender" is rejected, while "M" in another type is allowed.
				if (db.List<CodeInfo>(x => x.TypeName == code.TypeName && x.CodeName == code.CodeName).Any())
					throw new ArgumentException(string.Format("键[{0}]已存在于[{1}]字典中", code.CodeName, code.TypeName));

                // int.Parse throws a FormatException if the sequence value is not an integer
                // string.
                code.Id = int.Parse(db.GetSeqNextVal("S_CODES"));
				// New entries start at order 0, so GetCodeInfosByTypeName lists them ahead of any
				// entry with a positive CodeOrder.
				code.CodeOrder = 0;
                db.List<CodeInfo>().Add(code);
				db.SaveChanges();

				_msgCenter.SendMsg(this, new CodeInfoUpdateMsg
				{
					CodeTypeName = code.TypeName
				});
			}
		}
		void IManageCodeService.ModifyCodeInfo(NameValueCollection data)
		{
			if (string.IsNullOrEmpty(data["Id"]))
			{
				throw new ArgumentNullException("Id is null");
			}
			var idd = data["Id"].To<int>();
			using (var db = DbFactory.Instance.GetDbContext())
			{
                var code = db.Get<CodeInfo>(x => x.Id == idd);
				if (code == null)
				{
					throw new ArgumentException("没有找到对应id的CodeInfo");
				}
				// Any field in data, TypeName included, overwrites the stored value; the message
				// names the TypeName held after the fill.
				code.FillValue(data);
				db.SaveChanges();

				_msgCenter.SendMsg(this, new CodeInfoUpdateMsg
				{
					CodeTypeName = code.TypeName
				});
			}
		}
        void IManageCodeService.DeleteCodeInfo(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id is null");
            }
            var idd = id.To<int>();
            using (var db = DbFactory.Instance.GetDbContext())
            {
                var code = db.Get<CodeInfo>(x => x.Id == idd);
                if (code == null)
                {
                    throw new ArgumentException("没有找到对应id的CodeInfo");
                }

                // Only this entry is removed; its type and the type's other entries stay.
                db.List<CodeInfo>().Remove(code);
                db.SaveChanges();

                _msgCenter.SendMsg(this, new CodeInfoUpdateMsg()
                {
                    CodeTypeName = code.TypeName
                });
            }
        }

		#endregion

		#region Order
		void IManageCodeService.OrderCodeType(string[] orderIds)
		{
			// The raw ids go to StaticSaveItemOrder; they are parsed again here only to find which
			// types to announce.
			StaticSaveItemOrder.OrderItem<CodeType, decimal>(orderIds, 1);
			var ids = orderIds.Select(k => k.To<decimal>()).ToList();
			using (var db = DbFactory.Instance.GetDbContext())
			{
                // Ids that match no row send no message. Each matching type sends one message,
                // however often its id repeats in orderIds.
                db.List<CodeType>().Where(x => ids.Contains(x.Id)).ToList().ForEach(x =>
				{
					_msgCenter.SendMsg(this, new CodeInfoUpdateMsg {CodeTypeName = x.TypeName});
				});
			}
		}

        void IManageCodeService.OrderCodeInfo(string[] orderIds)
		{
			StaticSaveItemOrder.OrderItem<CodeInfo, int>(orderIds, 1);
			var ids = orderIds.Select(k => k.To<int>()).ToList();
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// One message is sent per entry, so reordering three entries of one type sends
				// three messages naming that type.
				db.List<CodeInfo>().Where(x => ids.Contains(x.Id)).ToList().ForEach(x =>
				{
					_msgCenter.SendMsg(this, new CodeInfoUpdateMsg { CodeTypeName = x.TypeName });
				});
			}
		}

		#endregion
	}
}
