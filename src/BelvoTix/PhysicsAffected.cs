using UnityEngine;

namespace BelvoTix{
	[RequireComponent(typeof(Rigidbody))]
	public class PhysicsAffected : MonoBehaviour
	{
		
		/// <summary>
		/// Passed as Unity's upwardsModifier, which lowers the apparent explosion point to add
		/// lift.
		/// </summary>
		[SerializeField] private float m_UpwardsModifier; // Adjust the origin of the force for better control in-editor

		private Rigidbody m_Rigidbody;

		private void Awake()
		{
			m_Rigidbody = GetComponent<Rigidbody>();
		}

		public void ApplyForce(float force, Vector3 position, float radius)
		{
			// Apply a force from the destroyed object's position
			m_Rigidbody.AddExplosionForce(force, position, radius, m_UpwardsModifier);
		}
	}
}
