/*
 * Colours an LED mesh from an integer code read from a binder variable: 0 grey, 1 green, 2 red, 3
 * orange, 4 to 6 flashing, 7 to 9 pulsing. Every frame, Update rebuilds the variable handle and
 * forces green while the emulator is initialized or stopping. It writes pulsing green once when
 * execution starts, then applies the current code. Flashes and pulses run as coroutines. The
 * flashing and pulsing flags stop a second coroutine of the same kind from starting. Once a
 * coroutine ends, the next Update starts it again, so the effect repeats while the code stays set.
 */
using System.Collections;
using UnityEngine;

public class EV3_LED : MonoBehaviour
{
    int index = 1;
    internal BinderData.Variable value;
    private int varNum;
    private int colorType = 1;
    /// <summary>
    /// Orange is full red with about half green.
    /// </summary>
    private Color orange = new Color(1, 0.501f, 0, 1);
    private bool startedRunning = false;
    private bool pulsing = false;
    private bool flashing = false;
    public MeshRenderer ledRenderer;


    void Awake()
    {
        colorType = 1;
        value = new BinderData.Variable(default(TBinderVariableKey), varNum);
        value[index].Value = 1; // default to be always green within Update() or if without any execution
    }

    void Update()
    {
        // The handle is rebuilt every frame with variable number 0, so the code is read fresh each
        // time rather than through the one made in Awake.
        value = new BinderData.Variable(default(TBinderVariableKey), 0);
        if (BinderData.EmulatorState == TEmulatorState.csInitialized)
        {
            value[index].Value = 1;
            startedRunning = false;
        }
        if (BinderData.EmulatorState == TEmulatorState.csStopping)
        {
            value[index].Value = 1;
            startedRunning = false;
        }
        // startedRunning makes the pulsing-green code be written only once per run, so a value set
        // later by the program is not overwritten.
        if ((startedRunning == false) && (BinderData.EmulatorState == TEmulatorState.csExecuting))
        {
            value[index].Value = 7;
            startedRunning = true;
        }
        colorType = value[index].Value;
        switch (colorType)
        {
            case 0:
                ledRenderer.materials[0].color = Color.grey;
                break;
            case 1:
                ledRenderer.materials[0].color = Color.green;
                break;
            case 2:
                ledRenderer.materials[0].color = Color.red;
                break;
            case 3:
                ledRenderer.materials[0].color = orange;
                break;
            // Codes 4 to 6 share one flashing flag, so switching between them waits for the
            // running flash to finish.
            case 4:
                if (flashing == false)
                    StartCoroutine(FlashColor(Color.green));
                flashing = true;
                break;
            case 5:
                if (flashing == false)
                    StartCoroutine(FlashColor(Color.red));
                flashing = true;
                break;
            case 6:
                if (flashing == false)
                    StartCoroutine(FlashColor(orange));
                flashing = true;
                break;
            // Codes 7 to 9 share the pulsing flag in the same way.
            case 7:
                if (pulsing == false)
                    StartCoroutine(PulseColor(Color.green));
                pulsing = true;
                break;
            case 8:
                if (pulsing == false)
                    StartCoroutine(PulseColor(Color.red));
                pulsing = true;
                break;
            case 9:
                if (pulsing == false)
                    StartCoroutine(PulseColor(orange));
                pulsing = true;
                break;
        }
    }

    private IEnumerator FlashColor(Color color)
    {
        // One flash cycle lasts 0.6 s: 0.3 s lit, then 0.3 s grey.
        ledRenderer.materials[0].color = color;
        yield return new WaitForSeconds(0.3f);
        ledRenderer.materials[0].color = Color.grey;
        yield return new WaitForSeconds(0.3f);
        flashing = false;
    }

    private IEnumerator PulseColor(Color color)
    {
        // One pulse cycle lasts 0.75 s: two 0.1 s blinks separated by 0.05 s of grey, then 0.5 s
        // of grey.
        ledRenderer.materials[0].color = color;
        yield return new WaitForSeconds(0.1f);
        ledRenderer.materials[0].color = Color.grey;
        yield return new WaitForSeconds(0.05f);
        ledRenderer.materials[0].color = color;
        yield return new WaitForSeconds(0.1f);
        ledRenderer.materials[0].color = Color.grey;
        yield return new WaitForSeconds(0.5f);

        pulsing = false;
    }
}
