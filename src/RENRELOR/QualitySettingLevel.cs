/*
 * Manual is -1, so Low through Ultra take the values 0 to 3.
 */
namespace RENRELOR
{
    public enum QualitySettingLevel
    {
        Manual = -1,
        Low,
        Medium,
        High,
        Ultra
    }
}
