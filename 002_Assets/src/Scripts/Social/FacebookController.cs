// Stand-in for the Facebook SDK wrapper: nobody is signed in, so there are no friends and no pictures.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's Facebook side: friends' pictures and their download streams. There is no Facebook sign-in here
/// (nobody is signed in), so there are no pictures and no streams.
/// </summary>
class FacebookController
{
    /// <summary>
    /// The pictures of the signed-in player's friends: none, nobody is signed in.
    /// </summary>
    internal IEnumerable<Texture2D> GetPictures()
    {
        return new Texture2D[0];
    }

    /// <summary>
    /// Stops the downloads of friends' pictures.
    /// </summary>
    internal void StopAllRegisteredStreams()
    {
        Debug.Log("FacebookController: StopAllRegisteredStreams (not signed in, no picture download running)");
    }
}
