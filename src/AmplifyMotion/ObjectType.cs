/*
 * Lists the object categories Solid, Skinned, Cloth and Particle, with None as the zero default.
 */
using UnityEngine;

namespace AmplifyMotion
{
	public enum ObjectType
	{
		None = 0,
		Solid,
		Skinned,
		Cloth,
		Particle
	}
}
