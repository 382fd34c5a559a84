using RENRELOR;

namespace RENRELOR
{
	/// <summary>
	/// Interface for handle mouse and joystick input in combat ui. 
	/// </summary>
	public interface IInput : IStatic, ISender, ISubscriber {

		bool IsMobile { get; }

		ControlsType ControlsType { get; }

	}
}
