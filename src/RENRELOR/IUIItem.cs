using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// Interface for all items like bottoms or cells
	/// </summary>
	public interface IUIItem
	{
		int ID { get; }

		string Name { get;  }

		Sprite Sprite { get;  }

		Status Status { get;  }
	}
}
