/*
 * Chat feed and ISender holding items, the last id and an error message; AddItems takes a batch of
 * new items.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public interface IUIChat : ISender
	{
		string ErrorMessage { get; set; }

		bool FirstReseived { get; }

		int LastID { get; }

		List<IUIChatItem> Items { get; }

		void AddItems (List<IUIChatItem> newItems);
	}
}
