using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Records the serializers' data every period seconds and writes the recording to filename with
/// BinaryFormatter when stopped; Playback replays such a file through GameObjectPuppets.
/// </summary>
public class Recorder : MonoBehaviour
{
    [Serializable]
    public class Recording
    {
        public float period;
        public List<Hashtable> entries = new List<Hashtable>();
    }

    public string filename = "recording.bin";
    public float period = 0.1f;
    public GameObjectSerializer[] serializers;

    static BinaryFormatter serializer = new BinaryFormatter();

    private Recording recording;
    private float nextEntryTime;

    /// <summary>
    /// Starts a new recording whose first entry is the full state of every serializer.
    /// </summary>
    public void StartRecording()
    {
        recording = new Recording();
        recording.period = period;
        AddEntry(true);
        nextEntryTime = Time.time + period;
    }

    /// <summary>
    /// Ends the recording and writes it to filename.
    /// </summary>
    public void StopRecording()
    {
        if (recording == null)
            return;
        using (var stream = File.Create(filename))
            serializer.Serialize(stream, recording);
        recording = null;
    }

    void Update()
    {
        if (recording != null && Time.time >= nextEntryTime)
        {
            AddEntry(false);
            nextEntryTime += period;
        }
    }

    // Each entry maps a serializer's name to its data: every component's at first, then only the
    // changed ones.
    void AddEntry(bool fullState)
    {
        var entry = new Hashtable();
        foreach (GameObjectSerializer s in serializers)
        {
            if (s)
                entry[s.GetDataName()] = fullState ? s.GetFullState() : s.GetData();
        }
        recording.entries.Add(entry);
    }
}
