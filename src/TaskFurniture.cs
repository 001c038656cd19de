/*
 * Furniture that runs one timed task at a time, tracked in taskFurnitureData. taskIndex is -1 when
 * idle, taskProgress climbs from 0 to 1, and taskWasCompleted marks a finished task awaiting
 * confirmation. Starting a task charges its leaf and blossom cost and cancelling refunds it, while
 * confirming or stopping a finished task clears it without a refund. UpdateTask advances progress
 * from elapsed minutes, including time away on load. FocusableUpdate turns full progress into
 * completion and asks subclass hooks whether to confirm, stop or cancel. Subclasses supply the
 * task list through GetTasks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskFurniture : Furniture
{
    public TaskFurnitureData taskFurnitureData;

    public RandomAudioClip taskDoneSounds;
    private static List<TaskFurniture> allTaskFurniture = new List<TaskFurniture>();
    
    
    public static List<TaskFurniture> AllTaskFurniture()
    {
        return allTaskFurniture;
    }

    public override void LoadObj(SaveData data)
    {
        base.LoadObj(data);

        // The saved furniture data must be a TaskFurnitureData; otherwise this is null and the
        // next line fails.
        taskFurnitureData = furnitureData as TaskFurnitureData;

        if (taskFurnitureData.taskIndex >= 0) //if we were in the middle of a task when we got saved
        {
            //then we took some time off
            double minutesPassed = (DateTime.Now - taskFurnitureData.taskLastCheckTime).TotalMinutes * PDTime.timeScale;
            // Real minutes since the last check are scaled by PDTime.timeScale, so 30 real minutes
            // at scale 2 advance the task by 60.
            UpdateTask(minutesPassed);
        }
    }

    public void UpdateTask(double minutesPassed)
    {
        // CanDoTask runs before the index check, so it can receive -1.
        if (!CanDoTask(taskFurnitureData.taskIndex)) return;
        if (taskFurnitureData.taskIndex < 0) return; //no task active right now

        // Progress is a fraction of the task length, clamped to 0..1; for example, 15 minutes on a
        // 60-minute task adds 0.25.
        double progressGained = minutesPassed / GetTaskLengthMinutes(taskFurnitureData.taskIndex);
        taskFurnitureData.taskProgress = H.DoubleClamp01(taskFurnitureData.taskProgress + progressGained);

        // The check time is stamped even when progress was already full, so a later load measures
        // only the new gap.
        taskFurnitureData.taskLastCheckTime = DateTime.Now;
    }

    public override void FocusableUpdate()
    {
        base.FocusableUpdate();

        // The completed flag stops the sound and CompleteTask from repeating on later frames.
        if (taskFurnitureData.taskProgress >= 1d && !taskFurnitureData.taskWasCompleted)
        {
            taskDoneSounds.Play(1f);
            CompleteTask(taskFurnitureData.taskIndex);
        }

        // Only tasks flagged complete are checked for confirming or stopping; in-progress tasks
        // are only checked for cancelling.
        if (taskFurnitureData.taskWasCompleted)
        {
            if (ShouldConfirmCompletedTask(taskFurnitureData.taskIndex))
            {
                TaskConfirmed(taskFurnitureData.taskIndex);
            }

            if (ShouldWaitingForConfirmationTaskBeStopped(taskFurnitureData.taskIndex))
            {
                SetNoTask();

            }
        }
        else if (ShouldInProgressTaskBeCancelled(taskFurnitureData.taskIndex))
        {
            CancelTask(taskFurnitureData.taskIndex);
        }
    }

    public virtual bool CanStartTask(int id, out string msg)
    {
        msg = "oogie boogie";
        return true;
    }

    protected virtual bool ShouldInProgressTaskBeCancelled(int index)
    {
        return false;
    }

    protected virtual bool ShouldWaitingForConfirmationTaskBeStopped(int index)
    {
        return false;
    }

    protected virtual bool ShouldConfirmCompletedTask(int index)
    {
        return false;
    }
    
    public Task CurrentTask()
    {
        // -1 means no task; any other index goes straight into GetTasks, which returns null unless
        // a subclass overrides it.
        if (taskFurnitureData.taskIndex == -1) return null;

        return GetTasks()[taskFurnitureData.taskIndex];
    }

    public virtual void InitializeTask(int id)
    {
        Debug.Log("initializin task " + id);
        StartTask(id);
    }
    
    protected virtual void StartTask(int id)
    {
        Debug.Log("startin task " + id);

        // PayTask only subtracts the costs; affordability is the separate CanAffordTask check.
        PayTask(id);

        taskFurnitureData.taskIndex = id;
        taskFurnitureData.taskProgress = 0d;
        SaveLoad.Save();

        FocusController.ChangeViewToFocusOn(this);
    }
    
    protected virtual void CompleteTask(int id)
    {
        Debug.Log("completed task " + id);
        taskFurnitureData.taskWasCompleted = true;

        // If this furniture is already in view, the task is confirmed at once; otherwise it waits
        // with taskWasCompleted set.
        if(FocusController.viewFocus == this) TaskConfirmed(id);
    }
    
    public virtual void CancelTask(int id)
    {
        // The refund adds back the same costs that starting the task subtracted.
        PayTask(id, true);
        SetNoTask();
    }

    void SetNoTask()
    {
        // Resetting every task field returns to the idle state that GetStatus reports as none.
        taskFurnitureData.handyIntArray = new List<int>();
        taskFurnitureData.taskWasCompleted = false;
        taskFurnitureData.taskIndex = -1;
        taskFurnitureData.taskProgress = 0d;
        
        SaveLoad.Save();

        if(FocusController.viewFocus == this) FocusController.ChangeViewToFocusOn(this);
    }

    public void PayTask(int index, bool refund = false)
    {
        int leafCost = TaskLeafCost(index);
        int blossomCost = TaskBlossomCost(index);

        // The sign flips with refund: a 5-leaf cost adds -5 when paying and 5 when refunding. Zero
        // or negative costs are skipped.
        int multiplier = refund ? 1 : -1;

        if (leafCost > 0)
        {
            SaveLoad.gameState.AddLeaves(leafCost * multiplier);
        }
        if (blossomCost > 0)
        {
            SaveLoad.gameState.AddBlossoms(blossomCost * multiplier);

        }
    }

    public bool CanAffordTask(int index)
    {
      // Both balances must cover their costs, so 10 leaves fails a 12-leaf task even with plenty
      // of blossoms.
      return SaveLoad.gameState.generalData.leaves >= TaskLeafCost(index) && SaveLoad.gameState.generalData.blossoms >= TaskBlossomCost(index);
    }
    
    protected virtual int TaskLeafCost(int id)
    {
        return GetTasks()[id].lCost;
    }

    protected virtual int TaskBlossomCost(int id)
    {
        return GetTasks()[id].bCost;
    }

    public int CurrentTaskIndex()
    {
        return taskFurnitureData.taskIndex;
    }

    protected virtual double GetTaskLengthMinutes(int id)
    {
        return GetTasks()[id].durationMinutes;
    }

    protected virtual bool CanDoTask(int id)
    {
        return true;
    }

    public virtual List<Task> GetTasks()
    {
        return null;
    }

    protected override void OnEnable()
    {
        allTaskFurniture.Add(this);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        allTaskFurniture.Remove(this);
        base.OnDisable();
    }

    public override void Stash()
    {
        // Stashing never leaves a task behind: a finished task is cleared and an unfinished one is
        // cancelled with a refund, before the base stash runs.
        Task currentTask = CurrentTask();
        
        if (currentTask != null)
        {
            if (taskFurnitureData.taskWasCompleted)
            {
                SetNoTask();
            }
            else
            {
                CancelTask(taskFurnitureData.taskIndex);
            }
        }

        base.Stash();
    }

    public override status GetStatus(out string text, out bool noShow)
    {
        noShow = false;
        text = "";

        // working covers any set task not yet complete; a completed task reports workDone until it
        // is cleared.
        if (CurrentTaskIndex() != -1 && !taskFurnitureData.taskWasCompleted)
        {
            return status.working;
        }

        if (taskFurnitureData.taskWasCompleted)
        {
            return status.workDone;
        }

        return status.none;
    }

    public virtual void TaskConfirmed(int index)
    {
        // Confirming gives no refund; it only returns the furniture to idle.
        SetNoTask();

        SaveLoad.Save();
    }

   
    #region TaskFir

    public bool TaskInProgressOrAwaitingConfirmation()
    {
        // True from StartTask until SetNoTask, covering both running tasks and finished tasks
        // awaiting confirmation.
        return CurrentTask() != null;
    }

    #endregion
}
