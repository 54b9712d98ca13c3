/*
 * Model for the feedback center. It keeps the raw records plus a flattened chat list, where each
 * record adds the user's message and, if there is one, the reply. Chat entries are identified by
 * their time string, so a message whose time already appears in the list is dropped. It also holds
 * flags set by the commands, such as the selected type, whether a refresh changed the message
 * count, and whether data was requested. SortList orders the chat list by parsed time, and Clear
 * resets everything.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Feedback;
using UnityEngine;

namespace ObdaVel.Feedback
{
    public class FeedbackCenterRecord : IFeedbackCenterModel
    {
        public bool isDataEmpty = true;
        private FeedbackType m_feedback;
        private bool isDataChange = false;
        public bool isInit = false;
        public List<FeedbackCenterData> FeedbackRecord = new List<FeedbackCenterData>();
        public List<FeedbackContentShowedOnWindow> FeedbackContentInTimeOrder = new List<FeedbackContentShowedOnWindow>();
        private int FeedbackRecontentType = 0;
        
        public FeedbackType GetFeedbackType()
        {
            return m_feedback;
        }

        public void SetFeedbackType(FeedbackType chooseFeedbackType)
        {
            m_feedback = chooseFeedbackType;
        }

        public bool GetIsDataChange()
        {
            return isDataChange;
        }

        public void SetIsDataChange(bool isChange)
        {
            isDataChange = isChange;
        }

        public bool GetIsInit()
        {
            return isInit;
        }

        public void SetisInit(bool isinit)
        {
            isInit = isinit;
        }

        public int GetFeedbackRecontentType()
        {
            return FeedbackRecontentType;
        }

        public void SetFeedbackRecontentType(int theType)
        {
            FeedbackRecontentType = theType;
        }


        /// <summary>
        /// Replaces both lists. Entries are added in arrival order; call SortList to order them.
        /// For example, record A (message at 10:00, reply at 10:05) and record B (message at 10:05)
        /// give only two chat entries, because A's reply already holds 10:05. Empty strings are
        /// skipped.
        /// </summary>
        public void SetFeedBackData(List<FeedbackCenterData> arr_Data)
        {
            FeedbackRecord.Clear();
            FeedbackContentInTimeOrder.Clear();

            for (int i = 0; i < arr_Data.Count;i++ )
            {
                FeedbackCenterData theData = arr_Data[i];
                FeedbackRecord.Add(theData);

                if(theData.Content != string.Empty && CheckItemByTime(theData.Time) == -1)
                {
                    FeedbackContentShowedOnWindow theMessage = new FeedbackContentShowedOnWindow(theData.Content, theData.Time, true);
                    FeedbackContentInTimeOrder.Add(theMessage);
                }
                if (theData.Recontent != string.Empty && CheckItemByTime(theData.Retime) == -1)
                {
                    FeedbackContentShowedOnWindow theMessage = new FeedbackContentShowedOnWindow(theData.Recontent, theData.Retime, false);
                    FeedbackContentInTimeOrder.Add(theMessage);
                }
                
            }
        }

        /// <summary>
        /// Adds only this record's reply, and only if its time is new. The user's message and the
        /// raw record list are left unchanged.
        /// </summary>
        public void AddFeedBackData(FeedbackCenterData m_Data)
        {
            if (m_Data.Recontent != string.Empty && CheckItemByTime(m_Data.Retime) == -1)
            {
                FeedbackContentShowedOnWindow theMessage = new FeedbackContentShowedOnWindow(m_Data.Recontent, m_Data.Retime, false);
                FeedbackContentInTimeOrder.Add(theMessage);
            }
        }

        /// <summary>
        /// Linear search for the first entry whose time string matches exactly; returns its index,
        /// or -1 if there is none.
        /// </summary>
        public int CheckItemByTime(string theTime)
        {
            if(null == FeedbackContentInTimeOrder)
            {
                Gaple.TFDebugLog.Error("FeedbackContentInTimeOrder List is empty");
            }
            for (int i = 0; i < FeedbackContentInTimeOrder.Count; i++)
            {
                if (FeedbackContentInTimeOrder[i].time == theTime)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when no raw records are held, even if replies were added through AddFeedBackData.
        /// </summary>
        public bool IsPembarayanRecordEmpty()
        {
            return FeedbackRecord.Count == 0;
        }

        public int GetFeedbackContentInTimeOrderListCount()
        {
            return FeedbackContentInTimeOrder.Count;
        }

        /// <summary>
        /// Sorts ascending, oldest first. Times are parsed with Convert.ToDateTime using the
        /// current culture, so a time string that cannot be parsed throws during the sort.
        /// </summary>
        public void SortList()
        {
            FeedbackContentInTimeOrder.Sort((x, y) =>
            {
                DateTime xTime = Convert.ToDateTime(x.time);
                DateTime yTime = Convert.ToDateTime(y.time);
                return xTime.CompareTo(yTime);
            });
        }

        /// <summary>
        /// No bounds check: the index must be below GetFeedbackContentInTimeOrderListCount.
        /// </summary>
        public FeedbackContentShowedOnWindow GetFeedbackContent(int index)
        {
            FeedbackContentShowedOnWindow theContent = FeedbackContentInTimeOrder[index];
            return theContent;
        }

        public void Clear()
        {
            isDataChange = false;
            isInit = false;
            isDataEmpty = true;
            FeedbackRecontentType = 0;
            FeedbackRecord.Clear();
            FeedbackContentInTimeOrder.Clear();
        }
    }
}
