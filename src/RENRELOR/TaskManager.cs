/*
 * Keeps the player's active battle tasks, keyed by task ID and drawn from the serialized tasks
 * array. Start initializes every task, subscribes to statistics, store and console, and activates
 * the first four. A BattleResult message or the CheckTasks cheat makes each active task check
 * itself for completion. A paid TaskUpdate cancels the named task, activates the first Unlocked
 * task in its place, and broadcasts the new task to subscribers such as the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR.CONSOLE;
using RENRELOR.CONTRACTS;

namespace RENRELOR {
public class TaskManager : MonoBehaviour, ITaskManager {
    List<ISubscriber> subscribers;

    /// <summary>
    /// Every task the manager knows; GetTask and GetFreeTask search it in array order.
    /// </summary>
    [SerializeField] Task[] tasks = new Task[0];

    /// <summary>
    /// Price of a task replacement, exposed read-only through TaskUpdatePrice.
    /// </summary>
    [SerializeField] CurrencyValue updatePrice = new CurrencyValue();
    /// <summary>
    /// Active tasks by ID; AddActiveTask and RemoveActiveTask keep each task's Status in step with
    /// membership here.
    /// </summary>
    Dictionary<int, Task> activeTasks = new Dictionary<int, Task>();

    public CurrencyValue TaskUpdatePrice
    {
        get { return updatePrice; }
    }

    #region UNITY

    private void Awake() {
        DontDestroyOnLoad(this);
        SaveInstance();

        AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
    }

    void Start() {
        for (int i = 0; i < tasks.Length; i++) {
            tasks[i].Init();
        }
        
        ExtensionMethods.AddSubscriber(StaticType.Statistics, this);
        ExtensionMethods.AddSubscriber(StaticType.Store, this);
        ExtensionMethods.AddSubscriber(StaticType.Console, this);

        // At most four tasks are active at start: with three tasks all three are activated, and
        // with ten only indexes 0 to 3.
        for (int i = 0; i < 4 && i < tasks.Length; i++) {
            AddActiveTask(tasks[i]);
        }
    }

    void OnDestroy() {
        ExtensionMethods.RemoveSubscriber(StaticType.Statistics, this);
        ExtensionMethods.RemoveSubscriber(StaticType.Store, this);
        ExtensionMethods.RemoveSubscriber(StaticType.Console, this);
        DeleteInstance();
    }

    #endregion

    void CheckActiveTasksOnComplete() {
        Debug.LogError("CheckActiveTasksOnComplete() Active tasks: " + activeTasks.Count);
        foreach (var pair in activeTasks) {
            Debug.LogError("Check task: " + pair.Value.Name);
            if (pair.Value.CheckOnComplete()) {
                //Сыгран бой в котором выполнились условия => задача выполнена! 
                Debug.LogError("Задача " + pair.Value.ID + " выполнена!");
            }
        }
    }

    public List<ITask> ActiveTasks
    {
        get
        {
            // Builds a fresh list on each call, so changing the result does not touch activeTasks.
            List<ITask> actTasks = new List<ITask>();

            foreach (var pair in activeTasks)
            {
                actTasks.Add(pair.Value);
            }

            return actTasks;
        }
    }

    /// <summary>
    /// Linear search by ID; logs an error and returns null when no task matches.
    /// </summary>
    public Task GetTask(int taskID) {
        for (int i = 0; i < tasks.Length; i++) {
            if (taskID == tasks[i].ID) {
                return tasks[i];
            }
        }
        Debug.LogError("Task " + taskID + " not found in the Manager!");
        return null;
    }

    public void AddActiveTask(Task newTask) {
        if (newTask == null) { return; }
        // A task already active by reference or by ID is rejected, so one ID is never active
        // twice.
        if (activeTasks.ContainsValue(newTask) || activeTasks.ContainsKey(newTask.ID)) {
            Debug.LogError("Try to activate allready active task! " + newTask.ID);
            return;
        }

        activeTasks.Add(newTask.ID, newTask);
        newTask.SetStatus(Status.InProgress);
    }

    public void RemoveActiveTask(int taskID) {
        if (!activeTasks.ContainsKey(taskID)) {
            Debug.LogError("RemoveActiveTask() - Task" + taskID + " is not active!");
            return;
        }

        activeTasks.Remove(taskID);
        Task task = GetTask(taskID);
        // Canceled and Failed tasks keep their status; any other task goes back to Unlocked and
        // can be picked again by GetFreeTask.
        if (task.Status != Status.Canceled && task.Status != Status.Failed) {
            task.SetStatus(Status.Unlocked);
        }
    }

    /// <summary>
    /// Returns the first Unlocked task in array order, or null when none is left.
    /// </summary>
    Task GetFreeTask() {
        for (int i = 0; i < tasks.Length; i++) {
            if (tasks[i].Status == Status.Unlocked) {
                return tasks[i];
            }
        }

        Debug.LogError("GetFreeTask() - Закончились свободные задачи!");
        return null;
    }

    public void ReplaceActiveTask(int taskID) {
        foreach (var pair in activeTasks) {
            if (pair.Key == taskID) {
                // Canceled before removal, so RemoveActiveTask leaves it out of the Unlocked pool
                // and GetFreeTask cannot hand the same task back.
                pair.Value.SetStatus(Status.Canceled);
                RemoveActiveTask(taskID);

                // If no task is Unlocked, newTask is null, AddActiveTask returns at once, and the
                // broadcast below carries null.
                Task newTask = GetFreeTask();

                AddActiveTask(newTask);

                Event(Message.TaskUpdate, newTask, true);

                Debug.Log("Задача обновлена! " + taskID);
                // Returns right after changing activeTasks, so the foreach never advances past the
                // change.
                return;
            }
        }

        Debug.LogError("Не удалось обновить боевую задачу! " + taskID);
    }


    #region IStatic    & Description   //----------------------------------------------
    public bool IsEmpty { get { return false; }}
    public StaticType StaticType { get { return StaticType.TaskManager; }}
    public void SaveInstance() { StaticContainer.Set(StaticType, this); }
    public void DeleteInstance() { StaticContainer.Set(StaticType, null); }
    public string Description {
        get { return "[Localization] " + name; }
        set { name = value; }
    }
    #endregion

    #region ISender - ISubscriber    //----------------------------------------------
    public List<ISubscriber> Subscribers { get {
            if (subscribers == null) { subscribers = new List<ISubscriber>(); }
            return subscribers;
        }
    }
    /// <summary>
    /// Добавить в список подписчиков
    /// </summary>
    public void AddSubscriber(ISubscriber subscriber) {
        if (Subscribers.Contains(subscriber)) { return; }
        Subscribers.Add(subscriber); }
    /// <summary>
    /// Удалить из списка подписчиков
    /// </summary>
    public void RemoveSubscriber(ISubscriber subscriber) { Subscribers.Remove(subscriber); }
    /// <summary>
    /// Рассылка всем подписчикам
    /// </summary>
    public void Event(Message message, params object[] _parameters) {
        for (int i = 0; i < Subscribers.Count; i++) {  Subscribers[i].Reaction(message, _parameters);
        }
    }
    public void Reaction(Message type, params object[] parameters) {
        switch (type) {

            case Message.BattleResult:
                CheckActiveTasksOnComplete();

                break;

            case Message.TaskUpdate:
                bool paid = parameters.Get<bool>(0);
                // Only a paid update triggers a replacement; an unpaid one is ignored.
                if (!paid) { return; }

                int taskID = parameters.Get<int>(0);
                ReplaceActiveTask(taskID);
                break;

            case Message.Cheat:
                if (parameters.Get<Cheat>(0) == Cheat.CheckTasks) { CheckActiveTasksOnComplete(); }
                break;
        }
    }
    #endregion
}}
