/// <summary>
/// Device quality setting from the server.
/// </summary>
public class DeviceQualityChecker
{
	private static bool quality_lowQualityDevice = false;

	public static void RefreshServerParameters()
	{
		quality_lowQualityDevice = ServerConfig.GetBoolFromPlayerPrefs(quality_lowQualityDevice, "quality_lowQualityDevice");
	}
}
