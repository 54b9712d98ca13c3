/*
 * Exposes the group scheduler through a shared Singleton instance. Each method forwards to the
 * static TaskGroups, so the state is global however many instances exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaVel.Pattern.TaskSchedule
{
 public class TaskSchedule : Singleton<TaskSchedule>
    {
        public TaskSchedule() { }

        public int RegistTaskGroup(List<Task> listOfTask, TaskFinishedDelegate pFinishedCallback, TaskMoveNextDelegate pTaskMoveNext = null, bool bAutoStart = true)
        {
            return TaskGroups.RegistTaskGroup(listOfTask, pFinishedCallback, pTaskMoveNext, bAutoStart);
        }

        public void RemoveTaskGroup(int taskGroupID)
        {
            TaskGroups.RemoveTaskGroup(taskGroupID);
        }

        public void PauseTaskGroup(int taskGroupID)
        {
						Gaple.TFDebugLog.Info("TaskGroups.PauseGroup--");
            TaskGroups.PauseGroup(taskGroupID);
        }

        public void ContinuteTaskGroup(int taskGroupID)
        {
            TaskGroups.ContinuteGroup(taskGroupID);
        }

        /// <summary>
        /// Groups advance only through this call, so callers must invoke it repeatedly; it does
        /// nothing while a pause or removal has cleared the global flag.
        /// </summary>
        public void MoveNext()
        {
            TaskGroups.MoveNext();
        }
    }
}
