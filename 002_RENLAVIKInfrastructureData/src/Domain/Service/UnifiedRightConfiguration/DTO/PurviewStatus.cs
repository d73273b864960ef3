/*
 * Names the three purview status values: forbidden below zero, not set at zero, allowed above.
 */
namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO
{
    /// <summary>
    /// The values of PurviewItem.Status.
    /// </summary>
    public static class PurviewStatus
    {
        public const int Forbidden = -1;

        /// <summary>
        /// Zero is the default int value, so a status that was never assigned reads as NotSet.
        /// </summary>
        public const int NotSet = 0;

        public const int Allowed = 1;
    }
}
