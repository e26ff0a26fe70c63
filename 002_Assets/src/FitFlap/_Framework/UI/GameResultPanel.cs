/*
 * End-of-run results screen: distance, flaps and weight labels, a record badge, ranked photos and
 * rows, reward tweens, and the photo, bottom and play-again controls. selectedPhotoIndex is the
 * only state kept here. ResetResults clears it, HidePhotoPanel falls back to photo 0 when it is
 * clear, and SelectPhoto reads it to skip a repeated selection.
 */
using UnityEngine;
using Core;

class GameResultPanel : BKPanel {

    public PhotoWidget[] photos;
    public GameLeaderboardRow[] rows;
    public BKButton photoSharingButton;
    public TimedResetableRumble playAgainButton;

    public UILabel distanceLabel;
    public UILabel flapsCollectedLabel;
    public UILabel LooseWeightLabel;

    public ATwoStateWidget newRecordWidget;
    public ATwoStateWidget photoPanel;
    public ATwoStateWidget bottomPanel;

    public WeightSliderWidget weightWidget;
	
	public UISprite characterSprite;

    public TweenerAction inviteFriendButton;
    public UITweener[] addFlapTweensFB;
    public UITweener[] addFlapTweens;
    public UILabel addFlapLabel;
    public UILabel nbFacebookFlaps;

	public UITweener[] RemoveWeightTweens;
	public UILabel RemoveWeightLabel;

    public GameObject FlapsRewardFX;

    public GameObject MotionPlusBanner;
    public UILabel FlapsMotionPlus;
    public UILabel WeightMotionPlus;

    public GameObject WeightDouble;
    public GameObject FlapsDouble;
	
    int selectedPhotoIndex = -1;

    internal void ShowResults(int iScore, bool isRecord, int iFlapsCollected, int iWeightCollected)
	{
        // Each label gets a sign and a unit: a score of 420 shows "420 m", 3 flaps show "+ 3", and
        // 50 grams show "- 50g".
        distanceLabel.text = iScore.ToString() + " m";
        
        if (isRecord)
        {
            newRecordWidget.gameObject.SetActive(true);
            newRecordWidget.ApplySelected(false);
        }
        else
        {
            newRecordWidget.gameObject.SetActive(false);
        }

        flapsCollectedLabel.text = "+ " + iFlapsCollected.ToString();
        LooseWeightLabel.text = "- " + iWeightCollected.ToString() + "g";
	}

    internal void SetCharacterSprite(string sAssetName)
	{
        characterSprite.spriteName = sAssetName;
	}

    internal void SelectPhoto(int iIndex)
	{
        // Frames are numbered as on the leaderboard panel: photos left of the selection get 5 + 2
        // * i, photos to its right are mirrored from the end, and the selection gets 5 + 2 *
        // Length.
        if (iIndex != selectedPhotoIndex)
        {
            if (selectedPhotoIndex != -1 && selectedPhotoIndex < photos.Length)
            {
                photos[selectedPhotoIndex].HidePhotoFrame();
            }

            selectedPhotoIndex = iIndex;

            if (iIndex < photos.Length)
            {
                for (int i = 0; i < iIndex; i++)
                {
                    photos[i].ShowPhotoFrame(5 + 2 * i);
                    photos[i].loopTweener.enabled = false;
                }
                for (int i = photos.Length - 1; i > iIndex; i--)
                {
                    photos[i].ShowPhotoFrame(5 + (2 * (photos.Length - 1 - i)));
                    photos[i].loopTweener.enabled = false;
                }
                if (iIndex >= 0)
                {
                    photos[iIndex].ShowPhotoFrame(5 + 2 * photos.Length);
                    photos[iIndex].ShowPhotoFrame();
                }
            }
        }
        else if (iIndex == -1)
        {
            // This reset branch runs only when the selection is already -1. Calling
            // SelectPhoto(-1) while photo 2 is selected takes the branch above instead: it hides
            // photo 2's frame and gives every photo a mirrored frame value. Here each photo gets
            // 5, then loses its frame and loop tween and is set back to no rotation.
            for (int i = 0; i < photos.Length; i++)
            {
                photos[i].ShowPhotoFrame(5);
                photos[i].loopTweener.enabled = false;
                photos[i].HidePhotoFrame();
                photos[i].transform.localRotation = Quaternion.identity;                
            }
        }	
	}

    internal void SetPhotoTexture(Texture2D rankPhoto, int rank)
	{
        if (rank < photos.Length)
        {
            photos[rank].SetPhoto(rankPhoto);
        }
	}
	
	internal void SetRowData(LeaderboardRowData rankParameter, int rank)
	{
        if (rank < rows.Length)
        {
            rows[rank].SetRankParameter(rankParameter);
        }	
	}
	

    internal void ShowFlapsReward(int iFBFlaps, int iFlapsAmount, bool isSuccessful)
    {

        addFlapLabel.text = "+ " + iFBFlaps.ToString();
        flapsCollectedLabel.text = "+ " + iFlapsAmount.ToString();

        foreach (UITweener addFlap in addFlapTweensFB)
        {
            addFlap.ResetToBeginning();
            addFlap.PlayForward();
        }

        // The Facebook tweens always play; the other reward tweens play only when isSuccessful is
        // false.
        if (!isSuccessful)
        {
            foreach (UITweener addFlap in addFlapTweens)
            {
                addFlap.ResetToBeginning();
                addFlap.PlayForward();
            }
        }
    }
	
	internal void ShowWeightLoss(int iWeightAmount, int iLooseWeightAmount)
	{		
		
		// LooseWeightLabel, which ShowResults also writes, is overwritten here, while
		// RemoveWeightLabel gets the reward amount.
		RemoveWeightLabel.text = "- " + iWeightAmount.ToString() + "g";
        LooseWeightLabel.text = "- " + iLooseWeightAmount.ToString() + "g";

		foreach (UITweener removeWeight in RemoveWeightTweens)
        {
			removeWeight.ResetToBeginning();
			removeWeight.PlayForward();
		}
	}

    internal void SetFacebookFlaps(int count)
    {

        nbFacebookFlaps.text = "+" + count.ToString();

    }

    internal void ShowSharingOptions(bool isLast, string customMessage = "", string customLink = "")
    {
    }	
	

    internal void ShowFlapsRewardFX()
    {
        FlapsRewardFX.SetActive(true);

    }

    internal void HideFlapsRewardFX()
    {
        FlapsRewardFX.SetActive(false);

    }
		
    internal void SetWeightDoubleActive(bool activated)
    {
        WeightDouble.SetActive(activated);
    }

    internal void SetFlapsDoubleActive(bool activated)
    {
        FlapsDouble.SetActive(activated);
    }
    	

    internal void ResetResults()
    {
        EnablePhotoSharing();
        // With the selection cleared, the next SelectPhoto with any index other than -1 redraws
        // the frames, and HidePhotoPanel will pick photo 0.
        selectedPhotoIndex = -1;

        newRecordWidget.StopSelectTweens();
    }

    internal void ShowPhotoPanel()
    {
        photoPanel.StopSelectTweens();
    }

    internal void HidePhotoPanel()
    {
        photoPanel.ApplySelected(false);
        // Hiding the panel selects photo 0 only when nothing is selected; an existing selection is
        // kept.
        if (selectedPhotoIndex == -1)
        {
            SelectPhoto(0);
        }
    }

    internal void EnablePhotoSharing()
    {
        photoSharingButton.enabled = true;
    }

    internal void DisablePhotoSharing()
    {
        photoSharingButton.enabled = false;
    }

    internal void ShowBottomPanel()
    {
        bottomPanel.StopSelectTweens();
    }

    internal void HideBottomPanel()
    {
        bottomPanel.ApplySelected(false);
    }


    internal void ShowInviteFriendButton()
	{
        inviteFriendButton.PopIn();
    }

    internal void HideInviteFriendButton()
	{
        inviteFriendButton.PopOut();
    }

    internal void ShowPlayAgainButton()
    {
        playAgainButton.gameObject.SetActive(true);
        // The plain variant calls Recover on the button; ShowPlayAgainButtonAnimated calls
        // StartCounter(true) instead.
        playAgainButton.Recover();
    }

    internal void ShowPlayAgainButtonAnimated()
    {
        playAgainButton.gameObject.SetActive(true);
        playAgainButton.StartCounter(true);
    }

    internal void HidePlayAgainButton()
    {
        playAgainButton.gameObject.SetActive(false);
    }
}
