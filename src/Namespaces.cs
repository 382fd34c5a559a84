/*
 * Namespaces of the game that some files name in a using directive but take nothing from.
 */
namespace RENRELOR.Childs
{
}

namespace RENRELOR.CONTRACTS
{
}

namespace Tanks.Battle
{
}

namespace Tanks.Lobby.ClientControls
{
}

namespace Tanks.Lobby.ClientNavigation.DataTransferObjects
{
}

namespace Tanks.Rating
{
}

namespace Tanks.Targets
{
}

namespace SharedGame
{
}

namespace Server
{
}
