// Stand-in for Everyplay, a replay recording service that is not rebuilt: it keeps its state for a
// run to read.
public static class Everyplay {
	public static bool isRecording, hasRecording;
	public static int replaysPlayed;

	public static void StartRecording () => isRecording = true;

	public static void StopRecording () {
		hasRecording |= isRecording;
		isRecording = false;
	}

	// Plays only a finished recording.
	public static void PlayLastRecording () {
		if (hasRecording)
			replaysPlayed++;
	}
}
