using UnityEngine;

namespace CalnoVex
{
	public class Rotator : MonoBehaviour
	{
		public float rotationSpeed = 55f;
		public Vector3 upVec = Vector3.up;

		
		// Update is called once per frame
		void Update ()
		{
			transform.Rotate (upVec * Time.deltaTime * rotationSpeed);
		}
	}
}
