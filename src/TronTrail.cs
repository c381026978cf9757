/*
 * Draws a ribbon mesh behind the moving object. Each frame it drops sections older than time
 * seconds and records a new section when the object has moved more than minDistance. The remaining
 * sections become a strip of quads whose color and u coordinate fade with age. Sections sit in a
 * stack with the newest on top, so the strip runs from the current position back toward the oldest
 * point.
 */
using UnityEngine;
using System.Collections.Generic;


public class TronTrail : MonoBehaviour
{
	struct TronTrailSection
	{
		public Vector3 point;
		public Vector3 upDir;
		public float time;
	}
	
	private MeshFilter _meshFilter;
	
	private float height = 2.0f;
	
	private float time = 2.0f;
	
	private float minDistance = 0.1f;
	private bool  alwaysUp = false;
	
	private readonly Color startColor = Color.white;
	private readonly Color endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	
	private readonly Stack<TronTrailSection> sections = new Stack<TronTrailSection> ();

	void Start()
	{
		_meshFilter = GetComponent<MeshFilter>();
	}

	void  LateUpdate (){
		Vector3 position = transform.position;
		float now = Time.time;

		// Sections older than time are removed, keeping the newest on top.
		TronTrailSection[] kept = sections.ToArray ();
		sections.Clear ();
		// ToArray lists the newest section first, so walking the array backward pushes the oldest
		// first and keeps the original order.
		for (int i = kept.Length - 1; i >= 0; i--) {
			if (now <= kept[i].time + time) {
				sections.Push (kept[i]);
			}
		}

		// Compares squared distances; with minDistance 0.1, a move of 0.05 adds no section and a
		// move of 0.2 adds one.
		if (sections.Count == 0 || (sections.Peek().point - position).sqrMagnitude > minDistance * minDistance) {
			var section = new TronTrailSection ();
			section.point = position;
			
			if (alwaysUp) {
				section.upDir = Vector3.up;
			} else {
				section.upDir = transform.TransformDirection (Vector3.up);
			}
			
			section.time = now;
			
			sections.Push (section);
		}
		
		// Cleared every frame, so with fewer than two sections no trail is drawn.
		Mesh mesh = _meshFilter.mesh; 
		mesh.Clear();
		
		if (sections.Count < 2) {
			return;
		}
		
		Vector3[] vertices = new Vector3[sections.Count * 2];
		Color[] colors = new Color[sections.Count * 2];
		Vector2[] uv = new Vector2[sections.Count * 2];

		TronTrailSection curr = sections.Peek ();
		TronTrailSection next = sections.Peek ();

		Matrix4x4 localSpace = transform.worldToLocalMatrix;
		TronTrailSection[] sections2 = sections.ToArray ();

		for (int i = 0; i < sections2.Length; i++) {
			curr = next;
			next = sections2 [i];

			float lerp = 0;
			// The newest section keeps lerp 0 and full startColor; for example, a section 1 s old
			// with time 2 gets 0.5.
			if (i != 0) {
				lerp = Mathf.Clamp01 ((Time.time - next.time) / time);
			}

			Vector3 tailPos = next.point;
			Vector3 upDir = next.upDir;
			
			// Two vertices per section, at the base and at height along upDir, converted to local
			// space because the mesh is drawn with this object's transform.
			vertices[i * 2 + 0] = localSpace.MultiplyPoint (tailPos);
			vertices[i * 2 + 1] = localSpace.MultiplyPoint (tailPos + upDir * height);

			uv[i * 2 + 0] = new Vector2 (lerp, 0);
			uv[i * 2 + 1] = new Vector2 (lerp, 1);

			var color = Color.Lerp (startColor, endColor, lerp);
			colors[i * 2 + 0] = color;
			colors[i * 2 + 1] = color;
		}

		// One quad of two triangles (six indices) joins each pair of consecutive sections; for
		// example, 5 sections give 4 quads and 24 indices.
		int[] triangles = new int[(sections2.Length - 1) * 2 * 3];
		for (int i = 0; i < triangles.Length / 6; i++) {
			triangles[i * 6 + 0] = i * 2 + 0;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = i * 2 + 2;

			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = i * 2 + 3;
		}
		
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
	}
}
