/*
 * Highlights the module matching the module type chosen in the UI, enabling that highlighter with
 * the shared hologram material and disabling the others.
 */
using UnityEngine;

namespace RENRELOR
{
	public class ModulesHighlighter : MonoBehaviour, ISubscriber
	{
		#region Variables
		[SerializeField] private Material hologramMaterial;
		[SerializeField] private ModuleHighlighter[] highlighters;
		#endregion

		#region Properties
		public string Description
		{
			get
			{
				return "[ModulesHighlighter] " + this.name;
			}

			set 
			{
				this.name = value;
			}
		}
		#endregion
		
		#region ISubscriber implementation
		public void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.ModuleTypeSelected:
					this.SelectModule(parameters.Get<ModuleType>(0));
					break;

				case Message.Page:
					// Opening the upgrades page starts on the cannon; any other page clears the
					// highlight.
					if (parameters.Get<ARPage>(0) == ARPage.Upgrades)
					{
						this.SelectModule(ModuleType.Cannon);
					} else {
						this.SelectModule(ModuleType.None);
					}
					break;
			}
		}
		#endregion
		
		private void Start()
		{
			// Highlights are cleared before subscribing, so the model starts unhighlighted.
			this.SelectModule(ModuleType.None);
			StaticType.UI.AddSubscriber(this);
		}

		private void OnDestroy()
		{
			StaticType.UI.RemoveSubscriber(this);
		}

		private void SelectModule(ModuleType type)
		{
			for (int i = 0; i < this.highlighters.Length; i++)
			{
				// Each highlighter is enabled only when its Type equals the selected type, so
				// selecting None disables every highlighter not typed None.
				this.highlighters[i].Enable(type == this.highlighters[i].Type, this.hologramMaterial);
			}
		}
	}
}
