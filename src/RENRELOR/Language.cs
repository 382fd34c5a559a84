/*
 * Supported languages. An unset value is Russian, the zero member.
 */
namespace RENRELOR
{
    public enum Language
    {
        Russian,
        English,
        China,
        Japanese,
        Spanish,
        Portuguese,
        Italian,
        German
    }
}
