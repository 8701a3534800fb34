/*
 * Enumerations that select bloom precision, glare and star presets, threshold size, aperture
 * shape, which intermediate pass is shown on screen, demo UI actions, and upscale quality.
 */
namespace AmplifyBloom
{
	public enum PrecisionModes
	{
		Low,
		High
	}

	public enum GlareLibType
	{
		CheapLens,
		CrossScreen,
		CrossScreenSpectral,
		SnowCross,
		SnowCrossSpectral,
		SunnyCross,
		SunnyCrossSpectral,
		VerticalSlits,
		HorizontalSlits,
		Custom
	}

	public enum LogType
	{
		Normal,
		Warning,
		Error
	}

	public enum StarLibType
	{
		Cross,
		Cross_Filter,
		Snow_Cross,
		Vertical,
		Sunny_Cross
	}

	public enum MainThresholdSizeEnum
	{
		Full,
		Half,
		Quarter
	}

	public enum ApertureShape
	{
		Square,
		Hexagon,
		Octagon
	}

	/// <summary>
	/// None is the first member, so it is zero and the default value.
	/// </summary>
	public enum DebugToScreenEnum
	{
		None,
		Bloom,
		MainThreshold,
		FeaturesThreshold,
		TemporalFilter,
		BokehFilter,
		LensFlare,
		LensGlare,
		LensDirt,
		LensStarburst
	}

	public enum DemoUIElementAction
	{
		Press,
		Slide
	}

	public enum UpscaleQualityEnum
	{
		Realistic,
		Natural
	}

}
