using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// IStatic participant holding the selected unit id and model, with a selected unit lookup for
	/// each ViewType.
	/// </summary>
	public interface IModelsDispatcher:IStatic, ISender, ISubscriber
	{
		int SelectedUnit{ get;}

		IModel SelectedModel { get; }

		int GetSelectedUnit(ViewType view);
	}
}
