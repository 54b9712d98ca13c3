/*
 * Declares the feedback model: the chosen FeedbackType, records set whole or added singly, and
 * index reads of window content.
 */
using System.Collections.Generic;
using ObdaVel.Feedback;

/// <summary>
/// The feedback records and the chosen feedback type (implemented by FeedbackCenterRecord).
/// </summary>
public interface IFeedbackCenterModel
{
    FeedbackType GetFeedbackType();
    void SetFeedbackType(FeedbackType chooseFeedbackType);
    void SetIsDataChange(bool isChange);
    void SetisInit(bool isinit);
    int GetFeedbackRecontentType();
    void SetFeedbackRecontentType(int theType);
    void SetFeedBackData(List<FeedbackCenterData> arr_Data);
    void AddFeedBackData(FeedbackCenterData m_Data);
    bool IsPembarayanRecordEmpty();
    int GetFeedbackContentInTimeOrderListCount();
    void SortList();
    /// <summary>
    /// Index range is given by GetFeedbackContentInTimeOrderListCount.
    /// </summary>
    FeedbackContentShowedOnWindow GetFeedbackContent(int index);
    void Clear();
}
