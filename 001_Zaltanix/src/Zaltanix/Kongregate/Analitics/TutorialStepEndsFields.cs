namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the TutorialStepEnds event (their default values are in TutorialStepEnds.GetProps).
	public enum TutorialStepEndsFields
	{
		tutorial_type,
		description,
		step_number,
		is_final
	}
}
