/// <summary>
/// Basic camera animations that MainCameraAnimationController plays by trigger.
/// </summary>
public enum MainCameraAnimationType
{
	CHARACTER_FOCUS,
}
