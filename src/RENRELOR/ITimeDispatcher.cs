namespace RENRELOR
{
	/// <summary>
	/// Interface for controlling slomo.
	/// </summary>
	public interface ITimeDispatcher : IStatic, ISender, ISubscriber
	{
		bool Slomo (float fadeIn, float target, float stay, float fadeOut);

		void StopSlomo();
	}
}
