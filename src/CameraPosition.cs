/*
 * Names which of two camera views the follower animates to.
 */
using UnityEngine;
public enum CameraPosition
{
    UP_SIDE,
    DOWN_SIDE
}
