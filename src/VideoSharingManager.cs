using System.Collections.Generic;

/// <summary>
/// Recording of games for sharing, over the device's screen recorder. A paused recording still
/// counts as recording.
/// </summary>
public class VideoSharingManager
{
	public static void Initialize()
	{
		ScreenRecorder.Initialize();
	}

	public static bool IsRecordingSupportedOnThisDevice { get { return ScreenRecorder.IsSupported(); } }
	public static bool IsRecordingNow { get { return ScreenRecorder.IsRecording(); } }
	public static bool IsNotRecordingNow { get { return !IsRecordingNow; } }
	public static bool HasPausedRecording { get { return ScreenRecorder.IsPaused(); } }

	public static void StartRecording()
	{
		ScreenRecorder.StartRecording();
	}

	public static void PauseRecording()
	{
		ScreenRecorder.PauseRecording();
	}

	public static void ResumeRecording()
	{
		ScreenRecorder.ResumeRecording();
	}

	public static void StopRecording()
	{
		ScreenRecorder.StopRecording();
	}

	/// <summary>
	/// Stops, attaches the metadata (score, currency earnt) and opens the share sheet.
	/// </summary>
	public static void StopRecordingSetMetaDataAndShare(Dictionary<string, object> metaData)
	{
		ScreenRecorder.StopRecording();
		ScreenRecorder.SetMetadata(metaData);
		ScreenRecorder.ShowSharingModal();
	}
}
