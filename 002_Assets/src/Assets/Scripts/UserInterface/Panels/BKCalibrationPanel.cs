using UnityEngine;
using Core;

/// <summary>
/// The body-position calibration view: the instruction of the current step, the player's hips on the camera
/// picture, how well they are placed, the validation progress and the hotspots that test the player's position.
/// </summary>
internal class BKCalibrationPanel : BKPanel {

    // PUBLIC VARIABLES
	public HotSpot hotspotTop;
	public HotSpot hotspotRight;
	public HotSpot hotspotLeft;
	public HotSpot hotspotTargetBot;
	public HotSpot hotspotTargetTop;

	[Tooltip("Tells the player what to do for the current step.")]
	public UILabel instructionLabel;
	[Tooltip("Marks the player's hips on the camera picture.")]
	public Transform heroHips;
	[Tooltip("Width of the camera picture on screen, across which the hips marker moves.")]
	public float pictureWidth = 1024f;
	[Tooltip("Fills as the player gets closer to the target zone.")]
	public UISprite calibrationFill;
	[Tooltip("Fills while the player holds the position.")]
	public UISlider validationGauge;
	[Tooltip("Shown once the calibration is validated.")]
	public GameObject successGroup;

	// PRIVATE VARIABLES
	private TouchZone currentZone = TouchZone.Center;

	// INTERNAL METHODS
	internal void ResetCalibrationView()
	{
		// Hides the success group and empties both gauges.
		successGroup.SetActive(false);
		calibrationFill.fillAmount = 0f;
		validationGauge.value = 0f;
	}

	internal void ValidateStep()
	{
		validationGauge.value = 1f;
		successGroup.SetActive(true);
	}

	internal void SetCurrentCalibrationZone(CalibrationStep a_step)
	{
		// Taken from the step, so that UpdateCalibrationPosition filters on it.
		currentZone = a_step.type;
		instructionLabel.text = Localization.Get(a_step.LocalizationKey);
	}

	/// <summary>
	/// Empties both gauges like ResetCalibrationView but leaves the success group as it is.
	/// </summary>
	internal void ResetFailureAction()
	{
		validationGauge.value = 0f;
		calibrationFill.fillAmount = 0f;
	}

	/// <summary>
	/// Places the hips marker at the horizontal position a_position (0 left .. 1 right of the picture).
	/// </summary>
	internal void UpdateHeroHipsPosition(float a_position)
	{
		Vector3 position = heroHips.localPosition;
		// Only x changes. With pictureWidth 1024: a_position 0 gives -512, 0.5 gives 0, 0.75 gives
		// 256.
		position.x = (a_position - 0.5f) * pictureWidth;
		heroHips.localPosition = position;
	}

	/// <summary>
	/// Shows how far the validation of the zone a_zone went (0..1).
	/// </summary>
	internal void UpdateCalibrationPosition(TouchZone a_zone, float a_progress)
	{
		// Progress reported for any other zone is ignored.
		if (a_zone == currentZone)
		{
			validationGauge.value = a_progress;
		}
	}

	internal void UpdateCalibrationFill(float a_fill)
	{
		calibrationFill.fillAmount = a_fill;
	}
}
