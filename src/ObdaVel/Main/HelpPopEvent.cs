/*
 * Holds the single event that makes the help popup appear.
 */
namespace ObdaVel.Main
{
	public enum HelpPopEvent
	{
		Event_Appear_Help_Pop_Event,
	}
}
