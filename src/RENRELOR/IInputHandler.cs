/*
 * Three parameterless steps that read movement axes, rotation axes and actions; they return
 * nothing, so any result stays in the implementation's own state.
 */
namespace RENRELOR
{
	public interface IInputHandler
	{
		void GetAxisMovement ();

		void GetAxisRotation ();

		void GetActions ();

	}
}
