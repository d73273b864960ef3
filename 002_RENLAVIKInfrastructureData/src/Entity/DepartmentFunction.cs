using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// Stores one typed function value for a department; a department may have several rows, told
    /// apart by FunctionType.
    /// </summary>
    public class DepartmentFunction : IEntity<string>
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// DepartmentId
        /// </summary>
        public string DepartmentId { get; set; }
        /// <summary>
        /// FunctionType
        /// </summary>
        public DepartmentFunctionType FunctionType { get; set; }
        /// <summary>
        /// FunctionValue
        /// </summary>
        public string FunctionValue { get; set; }
    }
}
