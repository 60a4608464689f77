/*
 * Buffers handed to MeshGeneratorDelegate; because it is a struct it gets copied, but its arrays
 * stay shared.
 */
using UnityEngine;
using Spine;

namespace Spine.Unity {
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);

	public struct MeshGeneratorBuffers {
		public int vertexCount;
		public UnityEngine.Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}
}
