/*
 * A concrete Resource for shells that adds nothing to the ID and path it inherits.
 */
using System;

namespace RENRELOR
{
    [Serializable]
    public class ShellResource : Resource
    {
    }
}
