namespace RENRELOR
{
	/// <summary>
	/// Used in a case, if drop some trigger or activate some ability by outside detonator.
	/// </summary>
	public interface IImpact
	{
		void Begin(params object[] parameters);

		void Apply ();

		void End ();	
	}
}
