/*
 * Converts between experience and level: SetExperience feeds a value, and the two Get methods
 * convert in each direction.
 */
using RENRELOR;

namespace RENRELOR
{
	public interface ILevelCalculator 
	{
		int Level  { get; }

		Clamper Clamper  { get; }

		void SetExperience (int expa);
		int GetLevelFromExpa(int expa);
		Clamper GetExpFromLevel(int level);

		int Expa { get; }
	}
}
