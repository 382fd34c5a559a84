/*
 * A subscriber that offers voice locales and its own GameObject.
 */
using UnityEngine;

namespace RENRELOR
{
    public interface IVoiceManager : ISubscriber
    {
        VoiceLocale[] Locales { get; }

        GameObject GameObject { get; }
    }
}
