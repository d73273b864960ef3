/*
 * Manages phrase entries stored as PhraseInfo rows: public phrases carry Type 1 and UserId "0",
 * personal ones carry Type 0 with the owner's id and user name. Each operation opens its own
 * context from DbFactory, and changes are saved with SaveChanges before that context is disposed.
 * Ordering lives in OrderNo: new phrases start at 0, MoveUp and MoveDown find a neighbour and hand
 * both ids to SwapOrder, which swaps the numbers in a second context, and ReOrder writes
 * caller-given numbers in bulk. Reads turn rows into PhraseInfoDTO through the Create extension
 * and sort by OrderNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAP.Persistence;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl
{
    /// <summary>
    /// 默认的常用语服务类。
    /// </summary>
    internal class DefaultPhraseInfoService : IPhraseInfoService
    {
        void IPhraseInfoService.AddPublicPhraseInfo(string content)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // The id is a new upper-case GUID string; the empty user name and UserId "0" are
                // what a public row carries.
                var phrase = new PhraseInfo()
                {
                    Content = content,
                    Id = Guid.NewGuid().ToString().ToUpper(),
                    OrderNo = 0,
                    Type = 1,
                    UserId = "0",
                    UserName = ""
                };
                context.List<PhraseInfo>().Add(phrase);
                context.SaveChanges();
            }
        }

        void IPhraseInfoService.AddUserPhraseInfo(string userid, string content)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // The owner must exist as a UserDepartment row with this id; otherwise
                // EntityNotFoundException is thrown and nothing is saved.
                var user = context.List<UserDepartment>(x => x.Id == userid).FirstOrDefault();
                if (user == null)
                {
                    throw new EntityNotFoundException<UserDepartment>(userid, "没有存在对应userid的用户。");
                }
                // The user name is copied from the linked Person at the time of adding, so a later
                // name change is not reflected here.
                var phrase = new PhraseInfo()
                {
                    Content = content,
                    Id = Guid.NewGuid().ToString().ToUpper(),
                    OrderNo = 0,
                    Type = 0,
                    UserId = userid,
                    UserName=user.Person.UserName
                };
                context.List<PhraseInfo>().Add(phrase);
                context.SaveChanges();
            }
        }

        void IPhraseInfoService.DeletePhraseInfo(string phraseInfoId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // SingleOrDefault throws if more than one row has this id.
                var phrase = context.List<PhraseInfo>(x => x.Id == phraseInfoId).SingleOrDefault();
                //删除不存在的记录，不报错吧
                if (phrase == null)
                {
                    return;
                }
                context.List<PhraseInfo>().Remove(phrase);
                context.SaveChanges();
            }
        }

        IList<PhraseInfoDTO>  IPhraseInfoService.GetUserPhraseInfo(string userid, PhraseInfoType phraseInfoType)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // The result is built from two parts chosen by the flags in phraseInfoType: the
                // user's own rows that pass IsPersonPhrase, and all Type 1 rows. With both flags
                // the parts are concatenated, with neither the list is empty.
                var result = context.List<PhraseInfo>().AsQueryable();
                if ((phraseInfoType & PhraseInfoType.Personal) == PhraseInfoType.Personal)
                {
                    // The UserId filter runs in the database; IsPersonPhrase runs in memory after
                    // ToList.
                    result = result.Where(x => x.UserId == userid).ToList().Where(x => x.IsPersonPhrase()).AsQueryable();
                }
                else
                {
                    result = new List<PhraseInfo>().AsQueryable();
                }
               var phrases = result.AsEnumerable();
                if ((phraseInfoType & PhraseInfoType.Public) == PhraseInfoType.Public)
                {
                    // Public rows are read for all users, not filtered by userid.
                    phrases = phrases.Concat(context.List<PhraseInfo>(x => x.Type == 1).AsEnumerable());
                }
                // Sorting is done on the DTOs after concatenation, so public and personal phrases
                // are interleaved by OrderNo rather than grouped.
                return phrases.Select(x => x.Create()).OrderBy(x=>x.OrderNo).ToList();
            }
        }

        /// <summary>
        /// 对两个PhraseInfo的排序号进行交换。
        /// </summary>
        private void SwapOrder(string id1,string id2)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // Both rows must exist before anything changes; with OrderNo 3 and 5 the rows end
                // up with 5 and 3, written in one SaveChanges.
                var info1 = context.List<PhraseInfo>(x => x.Id == id1).FirstOrDefault();
                var info2 = context.List<PhraseInfo>(x => x.Id == id2).FirstOrDefault();
                if (info1 == null)
                {
                    throw new EntityNotFoundException<PhraseInfo>(id1);
                }
                if (info2 == null)
                {
                    throw new EntityNotFoundException<PhraseInfo>(id2);
                }
                var order = info1.OrderNo;
                info1.OrderNo = info2.OrderNo;
                info2.OrderNo = order;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 向下移动指定常用语。
        /// </summary>
        void IPhraseInfoService.MoveDown(string phraseInfoId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                var phrase = context.List<PhraseInfo>(x => x.Id == phraseInfoId).FirstOrDefault();
                if (phrase == null)
                {
                    throw new EntityNotFoundException<PhraseInfo>(phraseInfoId);
                }
                // The neighbour is searched among the same user's phrases, and it must have a
                // strictly greater OrderNo. Phrases that share the same number are skipped over.
                var next = context.List<PhraseInfo>(x=>x.UserId==phrase.UserId&&x.OrderNo>phrase.OrderNo).OrderBy(x => x.OrderNo).FirstOrDefault();
                // The phrase already has the largest OrderNo among its user's phrases, so nothing
                // moves.
                if(next==null)
                {
                    return;
                }
                // SwapOrder opens and saves its own context; this outer context holds no changes
                // of its own to save.
                SwapOrder(phrase.Id, next.Id);
            }
        }

        /// <summary>
        /// 向上移动指定常用语。
        /// </summary>
        void IPhraseInfoService.MoveUp(string phraseInfoId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                var phrase = context.List<PhraseInfo>(x => x.Id == phraseInfoId).FirstOrDefault();
                if (phrase == null)
                {
                    throw new EntityNotFoundException<PhraseInfo>(phraseInfoId);
                }
                // This picks the nearest phrase of the same user with a strictly smaller OrderNo.
                var previous = context.List<PhraseInfo>(x => x.UserId == phrase.UserId && x.OrderNo < phrase.OrderNo).OrderByDescending(x => x.OrderNo).FirstOrDefault();
                // The phrase already has the smallest OrderNo among its user's phrases, so nothing
                // moves.
                if (previous == null)
                {
                    return;
                }
                SwapOrder(phrase.Id, previous.Id);
            }
           
        }

        /// <summary>
        /// 按照指定的序号排序 
        /// </summary>
        void IPhraseInfoService.ReOrder(IList<string> phraseInfoids, IList<int> orders)
        {
            // The two lists pair by position: phraseInfoids[i] receives orders[i].
            if (phraseInfoids.Count != orders.Count)
            {
                throw new ArgumentOutOfRangeException("id数量与排序号数量不同，无法排序");
            }
            using (IEfContext context=DbFactory.Instance.GetDbContext())
            {
                var phrases = context.List<PhraseInfo>(x => phraseInfoids.Contains(x.Id)).ToList();
                // Every id must match a row; a repeated id also fails here, since the query
                // returns each row once, e.g. ids A, A give one row against a count of two.
                if (phrases.Count != phraseInfoids.Count)
                {
                    throw new ArgumentOutOfRangeException(string.Format("传入的id数为{0},实际取得的数据量为{1}.无法排序.", phraseInfoids.Count, phrases.Count));
                }
                for (var i=0;i<phraseInfoids.Count;i++)
                {
                    // The given numbers are stored as they are, with no check for gaps or repeats.
                    phrases.First(x=>x.Id==phraseInfoids[i]).OrderNo=orders[i];
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 更新常用语。
        /// </summary>
        void IPhraseInfoService.UpdatePhraseInfo(string phraseInfoId, string content)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // Only Content changes; order, type and owner stay as they were.
                var phrase = context.List<PhraseInfo>(x => x.Id == phraseInfoId).FirstOrDefault();
                if (phrase == null)
                {
                    throw new EntityNotFoundException<PhraseInfo>(phraseInfoId);
                }
                phrase.Content = content;
                context.SaveChanges();
            }
        }
    }
}
