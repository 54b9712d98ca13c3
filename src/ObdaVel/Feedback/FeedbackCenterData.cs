/*
 * Holds one feedback entry decoded from JSON: the user's message and its time, an optional reply
 * and its time, the feedback type, the user ID and an image URL. Decode reads each field by key
 * with a default, so a missing key gives 0 or an empty string. FeedbackContentShowedOnWindow is
 * the flattened form used in the chat window: one message, its time, and whether the user sent it.
 */
using LitJson;
using System;
using ObdaVel.Json;
using UnityEngine;

namespace ObdaVel.Feedback
{
    public class FeedbackCenterData : JsonInterface
    {
        /// <summary>
        /// Holds the key currently being read; it is only written inside Decode.
        /// </summary>
        private string Jsonkey;
        private int dataType;
        private uint userID;
        private string time;
        private string content;
        private string recontent;
        private string retime;
        private string feedback_image_url;


        public FeedbackCenterData() { }

        /// <summary>
        /// Two entries match when both message and reply text are equal; time, type and user are
        /// ignored. Passing null throws.
        /// </summary>
        public bool Equals(FeedbackCenterData other)
        {
            if(this.Recontent == other.Recontent && this.Content == other.Content)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Filled from the feedback_type key in Decode.
        /// </summary>
        public int DateType
        {
            get { return this.dataType; }
            set { this.dataType = value; }
        }

        public uint UserID { 
            get { return this.userID; }
            set { this.userID = value; }
        }

        public string Time { get {return this.time;} set{this.time = value;} }

        public string Content { get {return this.content;} set{this.content = value;} }

        public string Recontent { get { return this.recontent; } set { this.recontent = value; } }

        public string Retime { get { return this.retime; } set { this.retime = value; } }

        public string Feedback_Image_Url { get { return this.feedback_image_url; } set { this.feedback_image_url = value; } }

        /// <summary>
        /// Returns false for null or non-object JSON, or when any read throws. The exception is
        /// logged, and fields read before the failure keep their new values.
        /// </summary>
        public override bool Decode(JsonData data)
        {
            try
            {
                if (null == data || !data.IsObject)
                {
                    return false;
                }

                Jsonkey = "user_id";
                this.UserID = JsonHelper.GetUintFromObj(data, Jsonkey, 0);

                Jsonkey = "feedback_type";
                this.DateType = JsonHelper.GetIntFromObj(data, Jsonkey, 0);

                Jsonkey = "feedback_time";
                this.Time = JsonHelper.GetStringFromObj(data, Jsonkey, ""); 

                Jsonkey = "content";
                this.Content = JsonHelper.GetStringFromObj(data, Jsonkey, "");

                Jsonkey = "recontent";
                this.Recontent = JsonHelper.GetStringFromObj(data, Jsonkey, "");

                Jsonkey = "retime";
                this.Retime = JsonHelper.GetStringFromObj(data, Jsonkey, "");

                Jsonkey = "feedback_image";
                this.Feedback_Image_Url = JsonHelper.GetStringFromObj(data, Jsonkey, "");

                return true;
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message != null ? ex.Message : "empty exception msg";
                Gaple.TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", errMsg);
            }
            return false;
        }
    }

    public class FeedbackContentShowedOnWindow
    {
        public string content;
        public string time;
        public bool isMyMessage;

        /// <summary>
        /// If either string is null the constructor returns early, leaving content and time null
        /// and isMyMessage false.
        /// </summary>
        public FeedbackContentShowedOnWindow(string m_content, string m_time, bool m_isMyMessage)
        {
            if(m_content == null || m_time == null) { return; }
            content = m_content;
            time = m_time;
            isMyMessage = m_isMyMessage;
        }

        /// <summary>
        /// Compares only the text, so two messages with the same text but different times count as
        /// equal. Passing null throws.
        /// </summary>
        public bool Equals(FeedbackContentShowedOnWindow other)
        {
            if(this.content == other.content)
            {
                return true;
            }

            return false;
        }
    }
}
