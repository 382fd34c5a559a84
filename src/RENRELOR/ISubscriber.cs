namespace RENRELOR
{
	/// <summary>
	/// Interface for receiving messages 
	/// </summary>
	public interface ISubscriber
	{
		string Description { get; set; }

		void Reaction(Message message, params object[] parameters);
	}
}
