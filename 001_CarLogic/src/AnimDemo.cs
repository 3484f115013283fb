/*
 * Debug menu for triggering animations on the demo car's driver model. The drawMenu override wraps
 * drawButtons in a scroll view. drawButtons first binds to the driver's Animation component and
 * its animation config. It then draws one button per animation key, labelled with that key's first
 * clip name, which plays the clip directly. A last group of buttons calls the car's own Play
 * methods instead. Nothing is drawn until a car exists and its driver model has an Animation
 * component.
 */
using UnityEngine;
using Glow11;
using CarLogic;

/// <summary>
/// 角色动画展示
/// </summary>
public class AnimDemo : DemoBase
{
	public Animation Character;
	private AnimationsConfigContainer _animContainer;
	/// <summary>
	/// Scroll offset kept between GUI frames, because BeginScrollView returns the updated value
	/// each call.
	/// </summary>
	private Vector2 pos;

	public AnimDemo(AbstractView v) : base(v) {
	}

	protected override void drawMenu() {
		// Height is capped at 70% of the screen, so on a 1080-pixel screen the list scrolls past
		// 756 pixels.
		pos = GUILayout.BeginScrollView(pos, GUILayout.MaxHeight(Screen.height*0.7f));
		drawButtons();
		GUILayout.EndScrollView();
	}

	private void drawButtons() {
		// The lookup runs only while Character is null, so later frames reuse the cached component
		// and config container.
		if(Character == null) {
			if(car != null) {
				// The driver model is found by this fixed child path under the car; a different
				// hierarchy leaves br null.
				Transform br = car.transform.FindChild("ShakeRoot/Models/Human/char");
				if(br != null) {
					string animationsKey = AnimationsManager.GetInstance().GetAnimationsKey(br);

					_animContainer = AnimationsManager.GetInstance().GetAnimationsConfigContainer(animationsKey);

					Character = br.GetComponent<Animation>();
				}
				// Without an Animation component the method returns before drawing any button and
				// retries on the next frame.
				if(Character == null)
					return;
			} else {
				return;
			}
		}

		// Index 0 takes the first clip name for the key, and that name serves as both the button
		// label and the clip passed to Play.
		string key = _animContainer.GetAnimaionByIndex(AnimationKeysEx.MainSceneRelax, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeysEx.MallShow, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingLoseSit, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingVictorySit, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingUseItem, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}


		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnBack, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnBackHold, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnBackReset, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnRight, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnRightHold, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnRightReset, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnLeft, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnLeftHold, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingTurnLeftReset, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingSit, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingSpeedUp, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingSpeedUpHold, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		key = _animContainer.GetAnimaionByIndex(AnimationKeys.RacingSpeedUpReset, 0);
		if(GUILayout.Button(key)) {
			Character.Play(key);
		}

		// From here the buttons go through the car's methods rather than playing a clip on
		// Character directly.
		if(GUILayout.Button("OverTake")) {
			car.PlayOvertake();
		}

		if(GUILayout.Button("OverTaken")) {
			car.PlayOvertaken();
		}

		if(GUILayout.Button("Devil")) {
			car.PlayOnDevil();
		}

		if(GUILayout.Button("Bubble")) {
			car.PlayOnBubble();
		}

		if(GUILayout.Button("OnUFO")) {
			car.PlayOnUFO();
		}

		if(GUILayout.Button("UseItemSuccess")) {
			car.PlayUseItemSuccess();
		}

		if(GUILayout.Button("Crash")) {
			car.PlayOnCrash();
		}

		if(GUILayout.Button("airJump")) {
			car.PlayOnJumping(2);
		}

		if(GUILayout.Button("theFirst")) {
			car.PlayTheFirst();
		}

		if(GUILayout.Button("theLast")) {
			car.PlayTheLast();
		}
	}
}
