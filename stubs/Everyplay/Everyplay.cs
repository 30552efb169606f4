// Stand-in for Everyplay (gameplay video recording and sharing): recording is supported and ready once the game listens; sharing prints the metadata.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();

    private static ReadyForRecordingDelegate _readyForRecording;
    private static bool _recording;
    private static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();

    /// <summary>A listener hears at once that recording is ready (the plugin is always up).</summary>
    public static event ReadyForRecordingDelegate ReadyForRecording
    {
        add { _readyForRecording += value; if (value != null) value(IsRecordingSupported()); }
        remove { _readyForRecording -= value; }
    }
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;

    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return _recording; }

    public static void StartRecording()
    {
        if (_recording) return;
        _recording = true;
        Metadata.Clear(); // metadata belongs to the recording
        if (RecordingStarted != null) RecordingStarted();
    }

    public static void StopRecording()
    {
        if (!_recording) return;
        _recording = false;
        if (RecordingStopped != null) RecordingStopped();
    }

    public static void SetMetadata(string key, object val) { Metadata[key] = val; }

    public static void ShowSharingModal()
    {
        EngineHost.Print("share: " + string.Join(", ", Metadata.Select(kv => kv.Key + "=" + kv.Value)));
    }
}
