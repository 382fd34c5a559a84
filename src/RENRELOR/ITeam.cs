/*
 * Anything with a read-write integer team; IMaster extends it and ITeamManager returns an array of
 * it.
 */
namespace RENRELOR
{
	public interface ITeam 
	{
		int Team { get; set; }
	}
}
