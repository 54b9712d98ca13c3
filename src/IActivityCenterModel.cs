/*
 * Declares the store for activity-center data: activities looked up by id, tasks looked up by
 * activity and step, and play-progress entries set from a dictionary keyed by int. It has separate
 * resets for progress, for activities, and for everything.
 */
using System.Collections.Generic;

/// <summary>
/// The activity center's activities, tasks and play progress (implemented by ActivityCenterModel).
/// </summary>
public interface IActivityCenterModel
{
    List<ActivityCenterData> GetAllActivityData();
    ActivityCenterData GetActivityDataById(int actId);
    bool UpdateActivityData(ActivityCenterData data);
    /// <summary>
    /// The task comes back through the out parameter, and the bool return reports the outcome.
    /// </summary>
    bool GetActivityTaskData(int nActId, int nStepId, out ActivityTaskData info);
    void SetActivityTaskDatas(int nActId, List<ActivityTaskData> datas);
    void AddActivityDatas(ActivityCenterData data);
    void SetActPlayPokerProgressDatas(Dictionary<int, ActivityCenterPlayPokerProgressData> arrDatas);
    void CheckActPlayPokerProgressDatas(int actId);
    List<ActivityCenterPlayPokerProgressData> GetActPlayPokerProgressDatas();
    void ClearActivityPlayPokerProgressDatas();
    void ClearActivityData();
    void Clear();
}
