// Stand-in for the rest of UnityEngine that the scripts use: CharacterController, ScriptableObject, KeyCode,
// and the UnityEngine.SocialPlatforms namespace.
namespace UnityEngine
{
	// Moves by the motion asked; no collision is solved here.
	public sealed class CharacterController : Component
	{
		/// <summary>
		/// Returns nothing, unlike Unity's CollisionFlags.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public class ScriptableObject : Object { }

	public enum KeyCode { Escape = 27, A = 97, D = 100, S = 115, W = 119 }
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { AllTime }
}
