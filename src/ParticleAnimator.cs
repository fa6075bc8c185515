/*
 * Keeps a pause flag, set directly or flipped, and applies it to the Animator fetched in Start,
 * which must run before Pause or TogglePause.
 */
using UnityEngine;

public class ParticleAnimator : MonoBehaviour
{
    private Animator _animator;
    /// <summary>
    /// Starts false (the Animator runs), so a first TogglePause sets it true and calls StartPlayback.
    /// </summary>
    private bool _pause = false;
    
	// Use this for initialization
	void Start ()
	{
	    _animator = GetComponent<Animator>();
	}

    public void Pause(bool pause)
    {
        _pause = pause;
        SetPause();
    }

    public void TogglePause()
    {
        _pause = !_pause;
        SetPause();
    }
    
    private void SetPause()
    {
        if (_pause)
        {
            _animator.StartPlayback();
        }
        else
        {
            _animator.StopPlayback();
        }
    }
}
