/*
 * Base task for scheduled groups. It has virtual start, destroy, pause and continue hooks, plus a
 * finished flag that NotifyFinished sets and the group scheduler polls.
 */
namespace ObdaVel.Pattern.TaskSchedule
{
		public class Task : ITask
		{
				internal int taskGroupID;
				internal int taskCode; 
				internal bool bFinished = false;		 
				public  Task()
				{				
				}

				virtual public void OnStart() {}
				
				virtual public void OnDestroy() {}
				
				virtual public void OnPause() {}
				
				virtual public void OnContinute() {}

				public void NotifyFinished()
				{	
					bFinished = true;	
				}	
		}
}
