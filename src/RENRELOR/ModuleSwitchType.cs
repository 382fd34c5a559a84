/*
 * Switch kinds: by shader, by GameObject, or None at zero.
 */
namespace RENRELOR
{
    public enum ModuleSwitchType
{
    None, 
    SwitchShader, 
    SwitchGameObject
}
}
