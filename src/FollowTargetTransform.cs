using System;
using UnityEngine;


public class FollowTargetTransform : MonoBehaviour
{
    public Transform _target;

    /// <summary>
    /// LateUpdate copies the position after the target has moved this frame.
    /// </summary>
    void LateUpdate()
    {
        // Only an unset target is skipped; a destroyed one throws below and removes this component.
        if (ReferenceEquals(_target, null)) return;

        try
        {
            this.transform.position = _target.position;
        }
        catch (Exception)
        {
            // Removes only this component; the GameObject stays.
            Destroy(this);
        }
    }
}
