/*
 * Hands out serial numbers per target and category. A stored counter row is created at the minimum
 * value on first use or advanced by the step afterwards, then committed, and the value is returned
 * as text padded to the serial length. A lock serializes calls within the process.
 */
using System;
using System.Linq;
using TAP.Infrastructure.Data;
using TAP.Infrastructure.Dependency;
using TAP.Infrastructure.Dependency.Impl;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class SerialNoServiceImpl : ISerialNoService
    {
        /// <summary>
        /// Static, so the lock covers every instance in one process, but not other processes
        /// writing to the same table.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// 根据目标获取下一个序列值
        /// </summary>
        /// <param name="target"> 需生成的目标序列 当天 当周 等等</param>
        /// <param name="targetName">需生成的序列在客户呈现的名称</param>
        /// <param name="basicCode">序列所属的类别</param>
        /// <param name="stepLength">步长</param>
        /// <param name="serialLength">序列总长</param>
        /// <param name="paddingChar">补空位</param>
        /// <param name="minValue">最小值</param>
        /// <param name="maxValue">最大值</param>
        public string GetNextSerialNo(string target, string targetName, string basicCode,
            int serialLength, int stepLength = 1, char paddingChar = '0', int minValue = 1, int maxValue = 999999999, PadWay padWay = PadWay.PadLeft)
        {
            lock (lockObj)
            {
                IRepository<SerialNo, string> repository = new UnityDependencyContainer("").Resolve<IRepository<SerialNo, string>>();
                string result = "";

                var q = repository.Find(s => s.Target == target && s.BasicCode == basicCode).FirstOrDefault();

                // The first call returns minValue itself rather than minValue plus the step: with
                // minValue 1, step 1 and length 6, calls yield "000001", then "000002".
                if (q == null)
                {
                    SerialNo serialNo = new SerialNo
                    {
                        BasicCode = basicCode,
                        CurrentValue = minValue,
                        Id = Guid.NewGuid().ToString(),
                        MaxValue = maxValue,
                        MinValue = minValue,
                        SerialLength = serialLength,
                        StepLength = stepLength,
                        Target = target,
                        TargetName = targetName
                    };

                    repository.Add(serialNo);

                    result = serialNo.CurrentValue.ToString();
                }
                else
                {
                    // The increment uses the step passed in this call, not the StepLength stored
                    // on the row.
                    q.CurrentValue += stepLength;
                    repository.Update(q);

                    result = q.CurrentValue.ToString();
                }

                // The commit happens inside the lock, so the next caller reads the updated value.
                repository.UnitOfWork.Commit();

                // Padding never shortens the text: a value with more digits than serialLength
                // comes back unchanged; PadRight turns 42 with length 5 and '0' into "42000".
                return padWay == PadWay.PadLeft ? result.PadLeft(serialLength, paddingChar) : result.PadRight(serialLength, paddingChar);
            }
        }
    }
}
