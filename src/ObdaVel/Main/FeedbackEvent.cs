/*
 * Feedback events: commands to request or send feedback and to handle the window, then response,
 * red-point and display events.
 */
namespace ObdaVel.Main
{
	public enum FeedbackEvent
	{
		CMD_RUQUEST_FEEDBACK_DATA,
		CMD_SEND_FEEDBACK_DATA,
		CMD_OPENED_WINDOW,
		CMD_CLICK_FEEDBACK_WINDOWN_BTN,
		
		EVENT_RESPONSE_SEND_FEEDBACK,
		EVENT_SHOW_RESPONSE_SEND_FEEDBACK,
		EVENT_RESPONSE_FEEDBACKDATA,
		
		EVENT_SHOW_REDPOINTFEEDBACK,
		EVENT_SHOW_FEEDBACKDATA,
	}
}
