/*
 * When an object tagged Ball hits this post, reports the post's area and the first contact point
 * to GoalDetermine. It then plays the bar-hit sound if an AudioManager exists and sets the
 * keeper's _isTouchedTheBall to 0.
 */
using UnityEngine;

public class Pole : MonoBehaviour {

    [SerializeField]
    private Area _myPole;

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag.Equals("Ball"))
        {
            GoalDetermine.share.hitPole(_myPole, other.contacts[0].point);
            if (AudioManager.share != null)
            {
                AudioManager.share.PlaySoundSFX(SOUND_NAME.Ball_Hit_Bar);
            }
            GoalKeeper.Share._isTouchedTheBall = 0;
        }

    }

}
