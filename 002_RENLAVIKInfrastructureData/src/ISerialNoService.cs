/*
 * Issues the next serial number string; by default the step is 1, padding is '0' on the left, and
 * the range is 1 to 999999999.
 */
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData
{
    public interface ISerialNoService
    {
        string GetNextSerialNo(string target, string targetName, string basicCode, int serialLength, int stepLength = 1, char paddingChar = '0'
                , int minValue = 1, int maxValue = 999999999, PadWay padWay = PadWay.PadLeft);
    }
}
