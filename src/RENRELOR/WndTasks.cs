/*
 * Shows the task manager's active tasks as child items in a grid, with a detail panel and a flow
 * for replacing a task. Init builds one item per active task and maps each task to its item in
 * contentDict. TaskUpdateButton looks up the item by task ID, remembers it in currentItem and
 * opens a message box. A confirmed MessageBoxResult raises TaskUpdate with that task's ID. A
 * TaskUpdate event that carries a new task and a true flag then rebinds currentItem to that task.
 * TaskInfo opens the info panel, and the panel's close animation clears it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndTasks : ARController
	{
		#region Variables - Public
		#endregion
		
		#region Variables - Serialized
		[SerializeField]
		private GridLayoutGroup grid;

		[SerializeField]
		private ARController info;
		#endregion

		#region Variables - Private
		private ARController currentItem;
		private ITask currentTaskInfo;
		private List<ITask> content = new List<ITask>();
		/// <summary>
		/// Keys must be distinct tasks, since Dictionary.Add throws on a duplicate key.
		/// </summary>
		private Dictionary<ITask, ARController> contentDict = new Dictionary<ITask, ARController>();
		private List<ARController> items = new List<ARController>();
        private bool waitingForMessageBoxResult;
		#endregion
		
		#region { Methods
		protected override void Init()
		{
			content = StaticContainer.Get<ITaskManager>(StaticType.TaskManager).ActiveTasks;

			for(int i = 0; i < content.Count; i++)
			{
				AddItem(content[i]);
			}
		}
		
		private void AddItem(ITask task)
		{
			ARController item = (ARController)AddChild(PSYItem.Task, grid.transform);
			items.Add(item);
			item.Setup(task.ToParam());
			contentDict.Add(task, item);
			// The index is set after the item is added to items, so indices start at 1: the first
			// task's item gets 1.
			item.view.index = items.Count;
		}

		/// <summary>
		/// Scans linearly by task ID and returns the first matching item, or null if no task has
		/// that ID.
		/// </summary>
		private ARController GetItem(int taskID)
		{
			foreach(KeyValuePair<ITask, ARController> kvp in contentDict)
			{
				if(kvp.Key.ID == taskID)
				{
					return kvp.Value;
				}
			}

			return null;
		}

		private void SetInfo(ITask task)
		{
			info.view.SetWidget("Title", task.Name);
			// Condition widgets are numbered from 1. For example, two descriptions fill
			// Condition_1 and Condition_2 from Descriptions[0] and Descriptions[1].
			for(int i = 1; i <= task.Descriptions.Length; i++)
			{
				info.view.ShowWidget("Condition_" + i);
				info.view.SetWidget("Condition_" + i, task.Descriptions[i - 1]);
			}

			currentTaskInfo = task;
		}
		private void SetMessageBox(ITask task)
		{
			// The flag makes the handler accept only the MessageBoxResult that answers this box.
			waitingForMessageBoxResult = true;
			PSYGUI.Event(PSYEvent.MessageBox, PSYParams.New(MessageBoxType.TaskUpdate, task.Name, "UI_MB_TaskUpdate_Text", "UI_MB_TaskUpdate_Update", "UI_MB_Cancel", StaticContainer.Get<ITaskManager>(StaticType.TaskManager).TaskUpdatePrice));
		}
		#endregion
		
		#region { Views
		protected override void OnChildMouseDown(PSYViewEventArgs e)
		{
			switch(e.index)
			{
			// Child index 10 closes the info panel. The cleanup runs later, when the close
			// animation finishes.
			case 10:
				info.view.Close(false);
				break;
			}
		}
		#endregion
		
		#region { Animations
		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			if(cont == info && e == PSYAnimationEvent.Close)
			{
				// Relies on currentTaskInfo still holding the task from SetInfo, so it hides
				// exactly the widgets that were shown.
				for(int i = 1; i <= currentTaskInfo.Descriptions.Length; i++)
				{
					info.view.HideWidget("Condition_" + i);
				}
				info.gameObject.SetActive(false);
				currentTaskInfo = null;
			}
		}
		#endregion
		
		#region { Events
		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.TaskUpdateButton:
				currentItem = GetItem(param.Get<int>(0));
				if(currentItem != null)
				{
					SetMessageBox(((ItemTask)currentItem).Content);
				}else
				{
					Debug.LogError("currentItem == NULL");
				}
				break;
			case PSYEvent.TaskUpdate:
				ITask task = param.Get<ITask>(0);
				// Both values are read at position 0, once as a task and once as a bool. Nothing
				// changes unless the flag is true and the task is present.
				if(!param.Get<bool>(0) || task == null)
				{
					return;
				}
				
				// The old task's key is removed first so the reused item is never mapped under two
				// tasks. The ContainsKey check avoids a duplicate-key exception.
				contentDict.Remove(((ItemTask)currentItem).Content);
				if(!contentDict.ContainsKey(task))
				{
					contentDict.Add(task, currentItem);
				}else
				{
					contentDict[task] = currentItem;
				}
				currentItem.Setup(task.ToParam());
				break;
			case PSYEvent.TaskInfo:
				info.gameObject.SetActive(true);
				info.view.Open(false);
				SetInfo(param.Get<ITask>(0));
				break;
			case PSYEvent.MessageBoxResult:
				// Ignores results from message boxes that this window did not open.
				if(!waitingForMessageBoxResult)
				{
					return;
				}
				waitingForMessageBoxResult = false;
				if(param.Get<bool>())
				{
				    PSYGUI.Event(PSYEvent.TaskUpdate, PSYParams.New(((ItemTask)currentItem).Content.ID, false));
				}
				break;
			}
		}
		#endregion
		
		#region { Properties
		#endregion
	}
}
