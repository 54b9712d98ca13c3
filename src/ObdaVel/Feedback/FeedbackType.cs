namespace ObdaVel.Feedback
{
    /// <summary>
    /// The feedback categories; 0 is none, the others are the server's feedback "type".
    /// </summary>
    public enum FeedbackType
    {
        NoFeedback = 0,
        PaymentIssue = 1,
        AccountIssue = 2,
        Bug = 3,
        Suggestion = 4,
    }
}
