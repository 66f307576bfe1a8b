public enum CameraPositionTarget
{
	WORLD,
	UNDER_WORLD
}
