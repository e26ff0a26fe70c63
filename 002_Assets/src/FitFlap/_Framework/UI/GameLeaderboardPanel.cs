/*
 * Leaderboard screen whose photo widgets and rows are filled by rank; ranks past the end of either
 * array are ignored.
 */
using UnityEngine;
using Core;

class GameLeaderboardPanel : BKPanel
{
    public PhotoWidget[] photos;
    public GameLeaderboardRow[] rows;
    public BKButton photoSharingButton;
    public BKButton playAgainButton;

    int selectedPhotoIndex = -1;
	
	internal void SelectPhoto(int iIndex)
	{
        // Selecting the current index again does nothing. Photos left of the selection get 5 + 2 *
        // i, photos to its right mirror that from the end, and the selection gets the largest
        // value, 5 + 2 * Length. With 4 photos and index 1: photos 0 and 3 get 5, photo 2 gets 7,
        // and photo 1 gets 13. An index at or past Length only hides the old frame.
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

    protected virtual void OnEnable()
    {
        // Cleared on each enable, so the first SelectPhoto after the panel shows always redraws.
        selectedPhotoIndex = -1;
    }

    internal void DisablePhotoSharing()
    {
        photoSharingButton.enabled = false;
    }

    internal void EnablePhotoSharing()
    {
        photoSharingButton.enabled = true;
    }
}
