using UnityEngine;
/// <summary>
/// Measurement Library
/// Contains all the major functions one may need calculating distances, angles and relative heights.
/// </summary>
public class Measurements
{
	/// <summary>
	/// Distance in 3D between Start and End point. This uses Vector3.Distance.
	/// </summary>
	/// <returns>The distance(in float) between start and end 3D vector's.</returns>
	/// <param name="A">Start point.</param>
	/// <param name="B">End point.</param>
	public static float Distance3D(Vector3 A,Vector3 B)
	{
		return Vector3.Distance(A,B);
	}
	
	/// <summary>
	/// Ignores height and measures on the x-z ground plane. For example, (0,5,0) to (3,0,4) gives
	/// 5.
	/// </summary>
	public static float Distance2D(Vector3 A,Vector3 B)
	{
		return Vector2.Distance(new Vector2(A.x,A.z),new Vector2(B.x,B.z));
	}
	
	public static float Distance2D(Vector2 A,Vector2 B)
	{
		return Vector2.Distance(A,B);
	}
	
	public static bool IsInFieldOfVision( Vector3 StartPoint,Vector3 EndPoint,Vector3 Headingdir, float angleRange){
		
		Vector3 targetDir = EndPoint - StartPoint;
		
		float angle = Vector3.Angle(Headingdir, targetDir);
	
	
		// The bound is inclusive. angleRange is in degrees on each side of the heading, and
		// Vector3.Angle never exceeds 180.
		if (angle <= angleRange )
		{return true;}
	
		return false;
	}
	public static float AngleWithDirection(Vector3 Headingdir, Vector3 TargetDir,Vector3 up)
	{
		return VectorHelper.Angle(Headingdir, TargetDir, up);
	}
	
	/// <summary>
	/// Returns only the sign: 1 or -1 for the side of fwd that targetDir lies on relative to up,
	/// and 0 when they are parallel or either is zero.
	/// </summary>
	private static float AngleDir(Vector3 fwd,Vector3 targetDir,Vector3 up)
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
	
		if (dir > 0f) {
			return 1f;
		} else if (dir < 0f) {
			return -1f;
		} else {
			return 0f;
		}
	}
}
