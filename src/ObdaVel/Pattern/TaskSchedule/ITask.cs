/*
 * Declares the start, finish-notification and teardown hooks of a scheduled task.
 */
namespace ObdaVel.Pattern.TaskSchedule
{
		public interface ITask 
		{
			void OnStart();
			void NotifyFinished();
			void OnDestroy();
		}
}
