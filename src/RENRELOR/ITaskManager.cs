/*
 * IStatic participant listing the active tasks, with a replacement price and replacement of one
 * task by id.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface ITaskManager : IStatic, ISender, ISubscriber
	{
		List<ITask> ActiveTasks { get; }

		CurrencyValue TaskUpdatePrice { get; }

		void ReplaceActiveTask (int taskID);
	}
}
