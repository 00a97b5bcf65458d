/*
 * Shows an inactive copy of the current robot with an orbit camera and a list of its motor and
 * sensor ports. Whenever the robot name changes, Update rebuilds the preview. It spawns the model,
 * turns off its control and physics, builds port labels from configuration, adds arrows showing
 * each joint's motion, and sets the camera distance from the model bounds. When the user is idle
 * for hoverDelay seconds, the camera turns on its own. OnGUI lists the labels and marks a device's
 * place on the model when its label is hovered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RobotPreview : MonoBehaviour
{
    public MouseOrbitImproved previewCamera;
    public GUISkin skin;
    public GUIStyle backgroundStyle;
    public GUIStyle anatomyTextStyle;
    public Texture2D anatomyHighlight;
    public GameObject forwardArrow;
    public GameObject backwardArrow;
    public GameObject doubleArrow;
    public Texture2D rotateOverlay;
    public GUIStyle rotateOverlayStyle;
    /// <summary>
    /// The camera distance is the length of the bounds diagonal times this factor.
    /// </summary>
    public float distanceScale = 1.25f;
	public float cameraAngle = 30f;
    public float rotationSpeed = 40.0f;
	public Rect rect;
    private Vector2 scroll = Vector2.zero;

    class DeviceInfo
    {
        public string text;
        public Vector3 position;
        public int order;
    };

    private GameObject currentRobot;
    private string currentRobotType;
    private DeviceInfo[] infos = new DeviceInfo[0];
    private List<GameObject> arrows = new List<GameObject>();

	// Time when the mouse cursor last hovered over the preview
    private float hoverTime = float.MinValue;
    
	// Seconds after the mouse last hovered over the preview before it autorotates
	public float hoverDelay = 2.0f;

    private void Update()
    {
        // disable camera when not interacting with preview (no mouse buttons down and mouse not in preview)
        if (!Input.GetMouseButton(0))
            previewCamera.enabled = previewCamera.camera.pixelRect.Contains(Input.mousePosition);
        
		if (currentRobotType != RobotInfo.current.name)
        {
            currentRobotType = RobotInfo.current.name;

            if (currentRobot != null)
                Destroy(currentRobot);

            arrows.ForEach(Destroy);
            arrows.Clear();

            var modelPrefab = RobotInfo.current.model.Load();
            var bounds = modelPrefab.GetComponent<RobotControl>().CalculateBounds();
            // Offsetting by the negated bounds center places the bounds center at the world
            // origin.
            currentRobot = (GameObject)Instantiate(modelPrefab, -bounds.center, Quaternion.identity);
            currentRobot.GetComponent<RobotControl>().Deactivate();
            
            currentRobot.GetComponent<RobotControl>().turnOffPhysics();

            var motorPorts = PlatformInfo.current.ports.Where(p => p.type == RobotInfo.Device.Type.motor).ToArray();
            // Motors with no configuration, or no connection for the current platform, are dropped
            // from the list.
            var motorInfos =
                from m in currentRobot.FindComponentsInDescendents<RobotMotor>()
                let config = RobotInfo.current.motors.Lookup(m.name)
                where config != null
                let connection = config.connections.FirstOrDefault(s => s.platform == PlatformInfo.current.id)
                where connection != null
                let port = motorPorts.Lookup(connection.port)
                select new DeviceInfo { text = m.name + ": " + port.desc, position = m.transform.position, order = port.binderChannel };
            var sensorPorts = PlatformInfo.current.ports.Where(p => p.type == RobotInfo.Device.Type.sensor);
            var sensorInfos =
                from s in currentRobot.FindComponentsInDescendents<RobotSensor>()
                let config = RobotInfo.current.sensors.Lookup(s.name)
                where config != null
                let connection = config.connections.FirstOrDefault(c => c.platform == PlatformInfo.current.id)
                where connection != null
                let port = sensorPorts.Lookup(connection.port)
                select new DeviceInfo { text = s.name + ": " + port.desc, position = s.transform.position, order = port.binderChannel };

            // Motors come first, sorted by binder channel, then sensors sorted the same way.
            infos = motorInfos.OrderBy(di => di.order).Concat(sensorInfos.OrderBy(d => d.order)).ToArray();

            foreach (var joint in currentRobot.FindComponentsInDescendents<RobotJoint>())
            {
                // Joints with a zero axis get no arrow.
                if (joint.Axis == Vector3.zero)
                    continue;

                // transform the axis to world space
                var axis = joint.transform.rotation * joint.Axis;

                GameObject arrowPrefab;
                switch (joint.JointType)
                {
                    // Unknown joint types are treated as rotational.
                    default:
                    case RobotJoint.Type.Rotational:
                        // The component picked by MaxBy with Mathf.Abs sets the arrow's direction.
                        // Example: axis up (0,1,0) gives the values 0, 0 and 1, so dz is 1 and a
                        // forward arrow is used.
                        float dz = new[]{ Vector3.Cross(Vector3.forward, axis).y, Vector3.Cross(Vector3.right, axis).y, Vector3.Cross(Vector3.right, axis).z }.MaxBy(Mathf.Abs);
                        arrowPrefab = dz > 0 ? forwardArrow : backwardArrow;
                        break;
                    case RobotJoint.Type.Prismatic:
                        arrowPrefab = doubleArrow;
                        break;
                }
                // The arrow's forward direction is turned to point along the world-space axis.
                var arrow = (GameObject)Instantiate(arrowPrefab, joint.transform.position, Quaternion.FromToRotation(Vector3.forward, axis));
                arrow.name += " (" + joint.name + ")";

                arrows.Add(arrow);
            }

            bounds.center = Vector3.zero;
            previewCamera.Target = transform;
            previewCamera.distance = bounds.size.magnitude * distanceScale;
			// Setting the minimum and maximum to the same distance locks the zoom.
			previewCamera.distanceMin = previewCamera.distance;
			previewCamera.distanceMax = previewCamera.distance;
            previewCamera.enabled = true;
            // The label list scrolls back to the top for the new robot.
            scroll = Vector2.zero;
        }

		// Autorotate preview camera after delay
		if (previewCamera.enabled && Input.GetMouseButton(0))
		{
			hoverTime = Time.time;
		}
		else if (rect.Contains(GUIUtility2.ScreenToGUIPoint(Input.mousePosition)))
		{
			hoverTime = Time.time;
		}
		else if (Time.time > hoverTime + hoverDelay)
		{
			previewCamera.x += Time.deltaTime * rotationSpeed;
			previewCamera.y = Mathf.MoveTowardsAngle(previewCamera.y, cameraAngle, rotationSpeed*Time.deltaTime);
			previewCamera.LateUpdate();
		}
    }

    void OnGUI()
    {
		GUI.skin = skin;
		
		GUILayout.BeginArea(rect, backgroundStyle);
        scroll = GUILayout.BeginScrollView(scroll);
        GUILayout.FlexibleSpace();
        foreach (var info in infos)
        {
            GUILayout.Label(info.text, anatomyTextStyle);
            // Highlights are skipped while any control holds the mouse, such as during a drag.
            if (GUIUtility.hotControl == 0)
            {
                if (GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition))
                {
                    // The device's world position is projected to screen and converted into this
                    // area's GUI space, so the highlight texture is centered on it.
                    Vector3 pos = GUIUtility2.ScreenToGUIPoint(previewCamera.camera.WorldToScreenPoint(info.position));
                    pos = GUIUtility.ScreenToGUIPoint(pos);
                    GUI.Label(new Rect(pos.x - anatomyHighlight.width/2, pos.y - anatomyHighlight.height/2, anatomyHighlight.width, anatomyHighlight.height), anatomyHighlight, GUIStyle.none);
                }
            }
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndScrollView();
        GUILayout.EndArea();

        // The overlay shows only while the camera is enabled, meaning the pointer is over it or a
        // drag is in progress.
        if (previewCamera.enabled)
            GUI.Label(rect, rotateOverlay, rotateOverlayStyle);
	}
}
