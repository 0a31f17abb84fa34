/*
 * Checks the local player's feel effects: gun sway from the mouse axes, camera shake on jump,
 * muzzle light flicker, the facing of bullet impacts, and the animator behaviour that sets a bool.
 */
using UnityEngine;
using Xunit;

public class LookTests : Play
{
	public LookTests()
	{
		Host(true);
	}

	[Fact]
	public void SwayMovesTheGunWithTheLookAndEasesBack()
	{
		WeaponSway sway = Player().GetComponentInChildren<WeaponSway>();
		// Mouse X of 1 moves the gun by exactly amount, while Mouse Y of 10 is held at maxAmount.
		Do("axis Mouse X 1", "axis Mouse Y 10", "wait 1");
		Assert.Equal(sway.amount, sway.transform.localPosition.x, 3);
		Assert.Equal(sway.maxAmount, sway.transform.localPosition.y, 3);
		Do("axis Mouse X 0", "axis Mouse Y 0", "wait 1");
		// With both axes back at zero the gun eases back to its rest position at the origin.
		Assert.InRange(sway.transform.localPosition.magnitude, 0, 0.001f);
	}

	[Fact]
	public void JumpShakesTheCameraForItsDurationThenItSettles()
	{
		Shaker shaker = Player().GetComponentInChildren<Shaker>();
		Transform cam = shaker.transform.GetChild(0);
		Do("press Jump");
		// Right after the jump the camera is offset, but by no more than shakeAmount.
		Assert.InRange(cam.localPosition.magnitude, 0.0001f, shaker.shakeAmount);
		Do("wait " + (shaker.shakeDuration + 0.5f));
		// Half a second past shakeDuration the offset is exactly zero, not just close to it.
		Assert.Equal(Vector3.zero, cam.localPosition);
	}

	[Fact]
	public void MuzzleLightFlickersEveryTimeWhileActive()
	{
		WFX_LightFlicker flicker = Gun().GetComponentInChildren<WFX_LightFlicker>();
		Light light = flicker.GetComponent<Light>();
		int toggles = 0;
		for (int frame = 0; frame < 50; frame++)
		{
			bool before = light.enabled;
			Do("");
			toggles += before != light.enabled ? 1 : 0;
		}
		// The count is bounded by one switch per flicker.time at most, and one per flicker.time
		// plus a frame at least.
		Assert.InRange(toggles, 1 / (flicker.time + Time.deltaTime), 1 / flicker.time);
	}

	[Fact]
	public void ImpactEffectTurnsToTheMainCamerasViewPlane()
	{
		Do("wait 0.5", "press Fire1");
		Transform effect = EffectsManager.Instance.bulletImpactEffects[1].transform;
		Assert.InRange(Vector3.Dot(effect.forward, Camera.main.transform.forward), 0.999f, 1.001f);
	}

	[Fact]
	public void StateBoolIsSetOnEnterAndClearedOnExit()
	{
		Animator animator = Player().GetComponent<Animator>();
		ChangeStateBool change = new ChangeStateBool { name = "equip", state = true };
		change.OnStateEnter(animator, new AnimatorStateInfo(), 0);
		Assert.True(animator.GetBool("equip"));
		change.OnStateExit(animator, new AnimatorStateInfo(), 0);
		Assert.False(animator.GetBool("equip"));
	}
}
