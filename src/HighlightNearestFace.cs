/*
 * Builds a subdivided ProBuilder plane in Start. Each frame it moves this object along a
 * Perlin-noise path over the plane and colors the face whose center lies nearest blue, first
 * resetting the previous face to white. Update relies on Start having built target.
 */
using UnityEngine;
using ProBuilder2.MeshOperations;
using ProBuilder2.Common;

public class HighlightNearestFace : MonoBehaviour
{
	private pb_Object target;
	private pb_Face nearest;
	public float travel = 50f;
	public float speed = .2f;

	// Use this for initialization
	void Start () {
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
		target.transform.position = new Vector3(travel * .5f, 0f, travel * .5f);
		target.ToMesh();
		target.Refresh();
		
		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25f, 40f, 0f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}

	// Update is called once per frame
	void Update () {
		float time = Time.time * speed;

		// PerlinNoise returns roughly 0 to 1, so x and z wander over about 0..travel at height 2;
		// using time+1 for z keeps the axes from moving in lockstep.
		Vector3 p = new Vector3(Mathf.PerlinNoise(time, time) * travel, 2f, Mathf.PerlinNoise(time+1,time+1) * travel);

		transform.position = p;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// Converted to the plane's local space because FaceCenter averages the raw local vertex
		// array.
		Vector3 localPoint = target.transform.InverseTransformPoint(transform.position);

		// Restoring last frame's face first keeps only one face blue.
		if(nearest != null)
			target.SetFaceColor(nearest, Color.white);

		int fc = target.faces.Length;
		float d = Mathf.Infinity;
		// Starting at infinity lets the first face win the first comparison; strict < keeps the
		// earliest face on ties.
		nearest = target.faces[0];
		for(int i = 0; i < fc; i++)
		{
			float distance = Vector3.Distance(localPoint, FaceCenter(target, target.faces[i]));
			if(distance < d)
			{
				d = distance;
				nearest = target.faces[i];
			}
		}

		target.SetFaceColor(nearest, Color.blue);
		target.RefreshColors();
	}

	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] v = pb.vertices;
		Vector3 c = Vector3.zero;

		foreach(int i in face.distinctIndices)
		{
			c.x += v[i].x;
			c.y += v[i].y;
			c.z += v[i].z;
		}

		// Each shared vertex counts once, so corners (0,0,0), (2,0,0), (0,0,2) and (2,0,2) average
		// to (1,0,1).
		float count = face.distinctIndices.Length;

		c.x /= count;
		c.y /= count;
		c.z /= count;

		return c;
	}
}
