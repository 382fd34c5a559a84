/*
 * Presents a game server to the UI through its names, state flags, a display Color and a Ping
 * value. UpdatePing is its only method.
 */
using UnityEngine;

namespace RENRELOR
{
    public interface IUIServer
    {
        string Name { get; }

        string ShortName { get; }

        bool Active { get; }

        bool Debug { get; }

        Color Color { get; }

        int Ping { get; }

        bool Current { get; }

        void UpdatePing();
    }
}
