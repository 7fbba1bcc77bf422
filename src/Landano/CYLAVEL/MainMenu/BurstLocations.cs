/*
 * Converts burst points authored in this object's local space into the local space of a given
 * particle parent, one output entry per authored point and in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	public class BurstLocations : MonoBehaviour
	{
		[SerializeField]
		private Vector3[] m_BurstLocalPositions;

		public List<Vector3> GetLocalBurstPositions(Transform particleParent)
		{
			List<Vector3> localBurstPositions = new List<Vector3>(m_BurstLocalPositions.Length);
			for(int i = 0; i < m_BurstLocalPositions.Length; i++)
			{
				// Goes through world space: local to world on this transform, then world to local
				// on the parent.
				localBurstPositions.Add(particleParent.InverseTransformPoint(transform.TransformPoint(m_BurstLocalPositions[i])));
			}
			return localBurstPositions;
		}
	}
}
