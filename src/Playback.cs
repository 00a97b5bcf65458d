/*
 * Replays a recording file onto a set of puppets. The coroutine reads a Recorder.Recording with
 * BinaryFormatter and, every period seconds, gives each puppet its entry from the next snapshot.
 * Update polls the public playback flag each frame and starts or stops the coroutine to match it,
 * and isPlayback keeps the coroutine from starting twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Playback : MonoBehaviour
{
    public string filename;
    public bool playback;
    private bool isPlayback;
	public GameObjectPuppet[] puppets;

	static BinaryFormatter serializer = new BinaryFormatter();
	
	private IEnumerator PlayRecording ()
	{
		playback = true;
		isPlayback = true;
        try
        {
            Recorder.Recording recording;
            using (var stream = File.OpenRead(filename))
                recording = (Recorder.Recording)serializer.Deserialize(stream);

            foreach (Hashtable data in recording.entries)
            {
                foreach (GameObjectPuppet p in puppets)
                {
                    object d = data[p.GetDataName()];
                    if (d != null)
                        p.PutData((Hashtable)d);
                }

                yield return new WaitForSeconds(recording.period);
            }
        }
        finally
        {
            // Clears both flags when the recording ends or fails, so Update does not restart it.
            isPlayback = false;
            playback = false;
        }
	}
	
	public void StartPlayback ()
	{
		if (!isPlayback)
		{
			StartCoroutine("PlayRecording");
			playback = true;
		}
	}
	
	public void StopPlayback ()
	{
		if (isPlayback)
		{
			StopCoroutine("PlayRecording");
			// A stopped coroutine's finally block does not run, so the flag is cleared here.
			isPlayback = false;
			playback = false;
		}
	}
	
	void Update ()
	{
		if (playback)
			StartPlayback();
		else
			StopPlayback();
	}
}
