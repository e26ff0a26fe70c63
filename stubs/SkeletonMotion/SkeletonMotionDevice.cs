// Stand-in for the player in front of the camera: the host's and tests' access to the SkeletonMotion camera
// device stand-in (SkeletonMotion.c). Positions are 0..1 of the camera picture, x to the right, y up.
using System.Runtime.InteropServices;

public static class SkeletonMotionDevice
{
    /// <summary>The player stands at x; head and hands move along with the body.</summary>
    [DllImport("SkeletonMotion", EntryPoint = "sm_setBody")]
    public static extern void SetBody(float x);

    [DllImport("SkeletonMotion", EntryPoint = "sm_setHead")]
    public static extern void SetHead(float x, float y);

    [DllImport("SkeletonMotion", EntryPoint = "sm_setHands")]
    public static extern void SetHands(float leftX, float leftY, float rightX, float rightY);
}
