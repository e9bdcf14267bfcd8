using UnityEngine;

/// <summary>
/// Plays named animations of a UI object through the Animator beside it; Reset stops them.
/// </summary>
public class UICustomAnimator : MonoBehaviour
{
    private Animator mAnimator;

    void Awake()
    {
        mAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Plays the animation (the Animator state) of that name from its start.
    /// </summary>
    public void Play(string name)
    {
        if (mAnimator == null) return;

        mAnimator.enabled = true;
        mAnimator.Play(name);
    }

    /// <summary>
    /// Stops the animation playing, leaving the object at rest.
    /// </summary>
    public void Reset()
    {
        if (mAnimator != null) mAnimator.enabled = false;
    }
}
