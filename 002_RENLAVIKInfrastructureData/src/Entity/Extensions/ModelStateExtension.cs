/*
 * Translates stored status codes, letters or numbers held as strings, into ModelStateEnum, and
 * builds status filters and checks on top of that translation. The nullable and IModelState
 * overloads all funnel into ConvertToStatusEnum, so its case table alone decides which codes count
 * as enabled, disabled or deleted. The list helpers and IsEnable compare the already converted
 * Status of IModelState items, and ToFormatString writes an enum back out as a number or a letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    static internal class ModelStateExtension
    {
        public static ModelStateEnum ConvertToStatusEnum(this string state)
        {
            // Matching is exact and case-sensitive, so null, lower-case letters or any other text
            // fall to Unknow.
            switch (state)
            {
                case "A":
                case "T":
                case "1":
                    //正常，有效
                    return ModelStateEnum.Enable;
                case "H":
                case "F":
                case "0":
                    //历史，无效
                    return ModelStateEnum.Disable;
                case "D":
                case "-1":
                    //删除
                    return ModelStateEnum.Del;
                default:
                    return ModelStateEnum.Unknow;
            }
        }

        public static ModelStateEnum Convert<T>(this T? state) where T : struct
        {
            // A non-null value goes through its ToString form, e.g. int? 1 → "1" → Enable and int?
            // 0 → "0" → Disable.
            return state == null ? ModelStateEnum.Unknow : state.ToString().ConvertToStatusEnum();
        }

        /// <summary>
        /// 转换状态字段为枚举
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="state"></param>
        public static void Convert(this IModelState obj, string state)
        {
            obj.Status = state.ConvertToStatusEnum();
        }

        /// <summary>
        /// 转换状态字段为枚举
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="state"></param>
        public static void Convert(this IModelState obj, short? state)
        {
            // A missing value is treated as 1, so a null status yields Enable, not Unknow.
            if (state == null)
            {
                state = 1;
            }
            obj.Convert(state.Value.ToString());
        }

        /// <summary>
        /// 转换状态字段为枚举
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="state"></param>
        public static void Convert(this IModelState obj, int? state)
        {
            // Same defaulting as the short? overload: null becomes 1 and reads as Enable, while -1
            // gives Del.
            if (state == null)
            {
                state = 1;
            }
            obj.Convert(state.Value.ToString());
        }

        /// <summary>
        /// 得到状态获取的数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="statusSelecter"></param>
        /// <returns></returns>
        public static IList<T> GetEnable<T>(this IEnumerable<T> list, Func<T, ModelStateEnum> statusSelecter)
        {
            // The caller-supplied selector lets this work for items that do not implement
            // IModelState, and the result is a new list.
            return list.Where(x => statusSelecter.Invoke(x) == ModelStateEnum.Enable).ToList();
        }

        public static IList<T> GetEnable<T>(this IEnumerable<T> list) where T : IModelState
        {
            return list.GetSpecialStatus<T>(ModelStateEnum.Enable);
        }

        public static IList<T> GetDisable<T>(this IEnumerable<T> list) where T : IModelState
        {
            return list.GetSpecialStatus<T>(ModelStateEnum.Disable);
        }

        public static IList<T> GetSpecialStatus<T>(this IEnumerable<T> list, ModelStateEnum statusEnum) where T : IModelState
        {
            // Items keep their input order, and the filtered result is materialised into a new
            // list.
            return list.Where(item => item.Status == statusEnum).ToList();
        }

        public static string ToFormatString(this ModelStateEnum obj, string format = "D")
        {
            switch (format)
            {
                case "D"://传统的数字状态
                    return obj.ToString("D");
                case "A"://字母状态
                    // The letters chosen here are read back by ConvertToStatusEnum: A, H and D
                    // round-trip, and K lands in its default branch as Unknow.
                    switch (obj)
                    {
                        case ModelStateEnum.Unknow:
                            return "K";
                        case ModelStateEnum.Del:
                            return "D";
                        case ModelStateEnum.Disable:
                            return "H";
                        case ModelStateEnum.Enable:
                            return "A";
                    }
                    break;
            }
            // Any format other than "D" or "A", or an enum value without a letter case, gives
            // null.
            return null;
        }

        public static bool IsEnable<T>(this T data) where T : IModelState
        {
            return data.IsSpecialStatus<T>(ModelStateEnum.Enable);
        }

        public static bool IsSpecialStatus<T>(this T data, ModelStateEnum statusEnum) where T : IModelState
        {
            return data.Status == statusEnum;
        }
    }
}
