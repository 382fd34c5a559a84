/*
 * Displayed parameter with a Clamper value, a settable delta, the original delta, a percent and
 * its Setting name.
 */
using RENRELOR;

namespace RENRELOR
{
	public interface IUIParameter : IUIItem
	{
		Clamper Value { get; }

		float DeltaValue { get; set; }

		float OrigDeltaValue { get; }

		float DeltaPercent { get; }

		Setting ParameterName { get; }
	}
}
