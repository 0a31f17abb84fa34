/// <summary>
/// The gun kinds; the int goes to the third-person animator's "gun".
/// </summary>
public enum WeaponType
{
	HandGun,
	MachineGun,
	Sniper,
	EmptyHand
}
