using UnityEngine;

/// <summary>
/// The measuring toolkit's on/off state, kept across scenes (ToolKitGUI and
/// MeasurementToolKitControl read it when a scene starts).
/// </summary>
public static class GlobalVarsMeasurementToolKit
{
	public static bool _IsON = false;
}
