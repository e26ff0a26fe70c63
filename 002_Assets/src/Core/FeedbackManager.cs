using UnityEngine;

namespace Core
{
	/// <summary>
	/// The feedback border around the camera picture: flashes good (green) or bad (red) for a while.
	/// Keeps the last feedback requested and when, for whoever draws or prints it.
	/// </summary>
	internal class FeedbackManager
	{
		internal enum EFeedback
		{
			None,
			Good,
			Bad,
		}

		internal EFeedback lastFeedback = EFeedback.None;
		internal float lastFeedbackTime;
		internal float lastFeedbackDuration;
		internal bool lastFeedbackPersistent;

		internal void RequestGoodFeedback(float duration, bool persistent)
		{
			Request(EFeedback.Good, duration, persistent);
		}

		internal void RequestBadFeedback(float duration, bool persistent)
		{
			Request(EFeedback.Bad, duration, persistent);
		}

		/// <summary>
		/// The feedback shown now: the last one while its duration lasts (or for good if persistent).
		/// </summary>
		internal EFeedback CurrentFeedback
		{
			get
			{
				if (lastFeedbackPersistent || Time.time < lastFeedbackTime + lastFeedbackDuration)
					return lastFeedback;
				return EFeedback.None;
			}
		}

		private void Request(EFeedback feedback, float duration, bool persistent)
		{
			lastFeedback = feedback;
			lastFeedbackTime = Time.time;
			lastFeedbackDuration = duration;
			lastFeedbackPersistent = persistent;
		}
	}

	/// <summary>
	/// The background of the flight screens and its feedback border.
	/// </summary>
	internal class FitFlapBackgroundHolder
	{
		internal FeedbackManager feedbackBorder = new FeedbackManager();
	}

	/// <summary>
	/// The transition played by the loading overlay (set by the scene).
	/// </summary>
	internal class LoadingOverlayTransition
	{
	}
}
