public static class ConfigGeneral
{
	// Width / height of the start camera, set at boot by TaskSetAspectRatio.
	public static float aspectRatio = 16f / 9f;
}
