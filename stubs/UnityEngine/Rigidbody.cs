// Stand-in for the Unity engine (UnityEngine): Rigidbody, kept plain: no collision response. Physics.Simulate
// moves a non-kinematic, awake body each frame: forces and gravity change its velocity, drag slows it, and the
// velocity and angular velocity move and turn its transform.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		Vector3 m_Force;
		Vector3 m_Torque;
		Vector3 m_CenterOfMass;
		bool m_CenterOfMassSet;

		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public Vector3 centerOfMass
		{
			get { return m_CenterOfMassSet ? m_CenterOfMass : Vector3.zero; }
			set { m_CenterOfMass = value; m_CenterOfMassSet = true; }
		}

		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Force += force / m; break;
				case ForceMode.Acceleration: m_Force += force; break;
				case ForceMode.Impulse: m_Velocity += force / m; break;
				case ForceMode.VelocityChange: m_Velocity += force; break;
			}
		}

		// Torque ignores the inertia tensor: it acts like a force on a unit sphere of the body's mass.
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Torque += torque / m; break;
				case ForceMode.Acceleration: m_Torque += torque; break;
				case ForceMode.Impulse: m_AngularVelocity += torque / m; break;
				case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
			}
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
		}

		// The force falls off linearly to nothing at the radius (a radius of 0 means no fall-off).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 center = worldCenterOfMass;
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = center - from;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = dist > 1E-05f ? d / dist : Vector3.up;
			AddForce(dir * explosionForce * falloff, mode);
		}

		internal void Step(float dt)
		{
			if (isKinematic || dt <= 0f) return;
			m_Velocity += m_Force * dt;
			if (useGravity) m_Velocity += Physics.gravity * dt;
			m_AngularVelocity += m_Torque * dt;
			m_Force = Vector3.zero;
			m_Torque = Vector3.zero;
			if (drag > 0f) m_Velocity *= Mathf.Clamp01(1f - drag * dt);
			if (angularDrag > 0f) m_AngularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (m_AngularVelocity.magnitude > maxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
			Transform t = transform;
			if (m_Velocity != Vector3.zero) t.position += m_Velocity * dt;
			if (!freezeRotation && m_AngularVelocity != Vector3.zero)
			{
				// turn about the centre of mass
				Quaternion turn = Quaternion.AngleAxis(m_AngularVelocity.magnitude * dt * Mathf.Rad2Deg, m_AngularVelocity);
				Vector3 com = worldCenterOfMass;
				t.rotation = turn * t.rotation;
				if (m_CenterOfMassSet) t.position = com + turn * (t.position - com);
			}
		}
	}
}
