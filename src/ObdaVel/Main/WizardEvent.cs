/*
 * Holds the single event that shows the wizard.
 */
namespace ObdaVel.Main
{
	public enum WizardEvent
	{
		Event_Show_Wizard,
	}
}
