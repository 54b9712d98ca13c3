/*
 * Runs lists of tasks one after another in numbered groups, and keeps all of them in static state
 * shared by every caller. Registration gives each task a global, consecutive id and makes the
 * first task current. MoveNext must then be called again and again; each call checks every group,
 * and where the current task has set its finished flag, it destroys that task and starts the next.
 * When no next id exists, the group's callback reports success and the group is dropped. Pause,
 * remove and continue flip one global flag that halts or resumes MoveNext for all groups.
 */
using Gaple;
using System.Collections.Generic;

namespace ObdaVel.Pattern.TaskSchedule
{	
		public delegate void 	TaskFinishedDelegate(bool bSuc,int iGroupID);
		public delegate void 	TaskMoveNextDelegate(int iOldTaskID,int iNewTaskID);

		internal class TaskGroups 
		{
				private class TaskGroupInfo
				{
						public TaskGroupInfo()
						{
						}

						internal int taskGroupID;
						internal int crtTaskID;
			
						public TaskFinishedDelegate callback;
						public TaskMoveNextDelegate movenext;
						internal Dictionary<int,Task> dicTask= new Dictionary<int, Task>();
		 		}

		 		/// <summary>
		 		/// Both counters start at 0 and are pre-incremented, so the first group and the
		 		/// first task each get id 1.
		 		/// </summary>
		 		static int taskGroupSingleID = 0;
		 		static int taskSingleID = 0;
		 		static Dictionary<int,TaskGroupInfo> dicTaskGroups = new Dictionary<int, TaskGroupInfo>();
         
        /// <summary>
        /// A single gate for MoveNext: pausing or removing any one group stops advancement for
        /// every group.
        /// </summary>
        static bool isDownloading = true;

        internal static int RegistTaskGroup(List<Task> list, TaskFinishedDelegate pFinishedCallBack, TaskMoveNextDelegate pTaskMoveNext = null, bool bAutoStart = true)
        {
						isDownloading = true;
						// The flag is set before this check, so even an empty list, which
						// registers nothing and returns -1, turns MoveNext back on.
						if(list.Count == 0)
								return (-1);

						TaskGroupInfo pgroup = new TaskGroupInfo();
						pgroup.callback = pFinishedCallBack;
						pgroup.movenext = pTaskMoveNext;
						pgroup.taskGroupID = ++taskGroupSingleID;

						Dictionary<int,Task> dic = new Dictionary<int, Task>();
						for (int i = 0; i < list.Count; i++)
						{
								// Ids run in sequence within a group, and MoveNext relies on this
								// when it steps crtTaskID by one; a group of three registered
								// after a group of two gets ids 3, 4 and 5.
								list[i].taskCode = ++taskSingleID;
								list[i].taskGroupID = pgroup.taskGroupID;
								dic[taskSingleID] = list[i];
						}

						pgroup.crtTaskID = list[0].taskCode;
						pgroup.dicTask = dic;
						dicTaskGroups.Add(pgroup.taskGroupID,pgroup);

						// Without auto start, the first task's OnStart waits for a StartGroup
						// call, yet MoveNext still checks that task's finished flag.
						if(bAutoStart) StartGroup(pgroup.taskGroupID);
						return (taskGroupSingleID);
        }

        internal static void RemoveTaskGroup(int taskGroupID)
        {
            isDownloading = false;
            // Removal destroys only the current task and never runs the finish callback.
            StopGroup(taskGroupID);
        }

        internal static void StartGroup(int groupID)
        {
            TaskGroupInfo groupinfo = null;
            dicTaskGroups.TryGetValue(groupID, out groupinfo);
            // An unknown group id is ignored.
            if (groupinfo == null) return;

            Task crttask;
            groupinfo.dicTask.TryGetValue(groupinfo.crtTaskID, out crttask);
            crttask.OnStart();
        }

        internal static void StopGroup(int groupID)
        {
            TaskGroupInfo groupinfo = null;
            dicTaskGroups.TryGetValue(groupID, out groupinfo);

            if (groupinfo != null)
            {
                Task crttask;
                groupinfo.dicTask.TryGetValue(groupinfo.crtTaskID, out crttask);
                crttask.OnDestroy();
            }

            // Calling Remove with a missing id returns false and does not throw.
            dicTaskGroups.Remove(groupID);
        }

        internal static void PauseGroup(int groupID)
        {
            // OnPause runs only on this group's current task, but clearing the flag stops MoveNext
            // for every group.
            isDownloading = false;

						Gaple.TFDebugLog.Info("PauseGroup ---1");
            TaskGroupInfo groupinfo = null;
            dicTaskGroups.TryGetValue(groupID, out groupinfo);
            
						if (groupinfo != null)
            {
								Gaple.TFDebugLog.Info("PauseGroup ---1");
                Task crttask;
                groupinfo.dicTask.TryGetValue(groupinfo.crtTaskID, out crttask);
                crttask.OnPause();
            }
        }

        internal static void ContinuteGroup(int groupID)
        {
            TaskGroupInfo groupinfo = null;
            dicTaskGroups.TryGetValue(groupID, out groupinfo);
            
						if (groupinfo != null)
            {
                Task crttask;
                groupinfo.dicTask.TryGetValue(groupinfo.crtTaskID, out crttask);
                crttask.OnContinute();
            }

						// The flag is set again after OnContinute, so groups paused separately are
						// also advanced again.
						isDownloading = true;
        }

        internal static void MoveNext()
        {
            if (isDownloading == false)
                return;

            // Each call advances at most one task per group.
            foreach (KeyValuePair<int, TaskGroupInfo> info in dicTaskGroups)
            {
                TaskGroupInfo groupinfo = info.Value;
                if (groupinfo == null) continue;

                if (groupinfo.dicTask.Count == 0)
                {
                    // The method returns straight after the removal, so enumeration does not go on
                    // over the changed dictionary; the remaining groups wait for the next call.
                    dicTaskGroups.Remove(groupinfo.taskGroupID); return;
                }

                Task crttask;
                groupinfo.dicTask.TryGetValue(groupinfo.crtTaskID, out crttask);
                // A missing current task ends this pass, and later groups are not checked until
                // the next call.
                if (crttask == null)
                    return;

              if (crttask.bFinished == true)
                {
                    var oldid = crttask.taskCode;
                    crttask.OnDestroy();
                    groupinfo.dicTask.Remove(groupinfo.crtTaskID);

                    // This step relies on consecutive ids. With tasks 3, 4 and 5, once task 3
                    // finishes it is destroyed and removed, task 4 starts, and movenext receives
                    // (3, 4). After task 5 finishes, id 6 is missing and the group completes.
                    groupinfo.crtTaskID++;
                    Task pnexttask;
                    groupinfo.dicTask.TryGetValue(groupinfo.crtTaskID, out pnexttask);
                    if (pnexttask == null)
                    {
                        // Passing bForce as false makes the callback report success; returning
                        // here also avoids enumerating after the group has been removed.
                        _finishTaskGroup(groupinfo.taskGroupID, false);
                        return;
                    }

                    pnexttask.OnStart();
                    if (groupinfo.movenext != null)
                        groupinfo.movenext(oldid, pnexttask.taskCode);
                }
            }
        }

        static void _finishTaskGroup(int iGroupID, bool bForce)
        {
            TaskGroupInfo groupinfo = null;
            dicTaskGroups.TryGetValue(iGroupID, out groupinfo);
            
						if (groupinfo != null)
            {
                // When called from MoveNext, the current task has already been removed, so this
                // destroys whatever tasks are still left in the group.
                foreach (KeyValuePair<int, Task> task in groupinfo.dicTask)
                {
                    task.Value.OnDestroy();
                }

                if (groupinfo.callback != null)
                    groupinfo.callback(!bForce, iGroupID);

                dicTaskGroups.Remove(iGroupID);
            }
        }
    }
}
