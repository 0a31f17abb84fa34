using UnityEngine;

/// <summary>
/// Something that shots can hurt; Attacker is who hit it last.
/// </summary>
public interface IDamageable
{
	Transform Attacker { get; set; }

	/// <summary>
	/// Returns true when this damage killed it.
	/// </summary>
	bool TakeDamage(float amount);
}
