/*
 * Text attributes: color, size or style. Color is zero.
 */
namespace RENRELOR
{
    public enum TextParameter
{
    Color, 
    Size, 
    Style
}
}
