/*
 * Draws per-frame sensor visuals for the robot that the ChallengeManager loads. Each Update hides
 * the compass, rewinds the mesh pool and broadcasts DrawViz to the robot hierarchy with this
 * component, so receivers call DrawLines and SetCompassDisplay during that broadcast. The compass
 * stays visible only while it is set again after each Update's hide. Each DrawLines call in a
 * frame takes the next pooled LineMesh, which turns point lists into camera-facing ribbon strips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SensorViz : MonoBehaviour {
    Transform robot;
    List<LineMesh> lineMeshes;
	Vector3 offset = Vector3.zero;

	int lineIndex;

    public Material lineMaterial;
	public GameObject compassDisplay;
	GameObject compassDisplayInstance;

	void Awake() {
        ChallengeManager challengeManager = (ChallengeManager) FindObjectOfType(typeof(ChallengeManager));
        if (challengeManager != null) {
            challengeManager.RobotLoaded += OnRobotLoad;
            // Covers a robot loaded before this Awake as well as later loads.
            if (challengeManager.currentRobot)
                OnRobotLoad(challengeManager.currentRobot.transform);
        }
          
        lineMeshes = new List<LineMesh>();
    }

	void OnDisable() {
		if (compassDisplayInstance)
			compassDisplayInstance.SetActive(false);
	}

    void OnRobotLoad(Transform robot) {
        this.robot = robot;
		// The bounds centre is kept in robot-local space so the compass follows it as the robot
		// moves and turns.
		offset = robot.InverseTransformPoint(robot.GetComponent<RobotControl>().CalculateBounds().center);
    }

	public void SetCompassDisplay(float relativeHeading) {
		if (!compassDisplayInstance) {
			compassDisplayInstance = (GameObject) Instantiate(compassDisplay);
			compassDisplayInstance.transform.rotation = Quaternion.FromToRotation(Vector3.forward, Vector3.down);
		}
		compassDisplayInstance.SetActive(true);
		// The compass sits one unit above that centre, and the heading turns about world up on top
		// of VectorHelper.AlignedComponent's result for the robot rotation.
		Vector3 pos = robot.TransformPoint(offset);
		pos.y += 1;
		compassDisplayInstance.transform.position = pos;
		compassDisplayInstance.transform.rotation = Quaternion.AngleAxis(relativeHeading, Vector3.up) * VectorHelper.AlignedComponent(robot.rotation, Vector3.up);
	}

    public void DrawLines(IEnumerable<IEnumerable<Vector3>> lines, Color color, float lineWidth = 0.005f) {
        // The pool only grows; the third call in a frame reuses entry 2, with its own mesh and
        // material.
        if (lineIndex >= lineMeshes.Count) {
            lineMeshes.Add(new LineMesh(lineMaterial));
        }
        lineMeshes[lineIndex].DrawLines(lines, Camera.main, color, lineWidth);
        lineIndex++;
    }

    void Update() {
		if (compassDisplayInstance)
			compassDisplayInstance.SetActive(false);

        lineIndex = 0;
        if (robot) {
            robot.BroadcastMessage("DrawViz", this, SendMessageOptions.DontRequireReceiver);
        }
    }

}

public class LineMesh {
    Mesh mesh;
    Material mat;
    public LineMesh(Material lineMaterial) {
        mesh = new Mesh();
        mat = new Material(lineMaterial);
    }

    public void DrawLines(IEnumerable<IEnumerable<Vector3>> lines, Camera camera, Color color, float lineWidth) {
        mat.color = color;

        // Two vertices per point and six indices per segment: a 3-point line gives 6 vertices and
        // 12 indices.
        int vertCount = lines.Sum(l => l.Count()) * 2;
        Vector3[] vertices = new Vector3[vertCount];
        Vector2[] uv = new Vector2[vertCount];
        int[] indices = new int[lines.Sum(l => l.Count() - 1) * 6];

        int vertIndex = 0;
        int triIndex = 0;

        lineWidth /= 2;
        
        foreach (IEnumerable<Vector3> line in lines) {
            for (int i = 0; i < line.Count(); i++) {
                Vector3 pos = line.ElementAt(i);
                // The camera ray direction through the point, crossed with the tangent, gives a
                // sideways offset that faces the camera; lineWidth was halved because the offset
                // applies to both sides.
                Vector3 dir = camera.ViewportPointToRay(camera.WorldToViewportPoint(pos)).direction;
                Vector3 tangent;
                if (i == 0) {
                    tangent = line.ElementAt(i + 1) - pos;
                } else if (i == line.Count() - 1) {
                    tangent = pos - line.ElementAt(i - 1);
                } else {
                    tangent = line.ElementAt(i + 1) - line.ElementAt(i - 1);
                }
                Vector3 normal = Vector3.Cross(tangent, dir);
                normal.Normalize();
                normal *= lineWidth;
                vertices[vertIndex] = pos + normal;
                // u runs from 0 to 1 along the line, and v is 1 on one edge and 0 on the other.
                uv[vertIndex] = new Vector2((float) i / (line.Count() - 1), 1);
                vertIndex++;
                vertices[vertIndex] = pos - normal;
                uv[vertIndex] = new Vector2((float) i / (line.Count() - 1), 0);
                vertIndex++;
                if (i > 0) {
                    // After the second point vertIndex is 4, giving triangles (0,1,2) and (1,3,2)
                    // across the segment.
                    indices[triIndex++] = vertIndex - 4;
                    indices[triIndex++] = vertIndex - 3;
                    indices[triIndex++] = vertIndex - 2;
                    indices[triIndex++] = vertIndex - 3;
                    indices[triIndex++] = vertIndex - 1;
                    indices[triIndex++] = vertIndex - 2;
                }
            }
        }
        if (triIndex != indices.Length) {
            Debug.LogWarning("Triangle count mismatch");
        }
        if (vertIndex != vertices.Length) {
            Debug.LogWarning("Vertex count mismatch");
        }
        
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = indices;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        // The vertices are already in world space, hence the identity matrix.
        Graphics.DrawMesh(mesh, Matrix4x4.identity, mat, 0, camera);
    }
}
