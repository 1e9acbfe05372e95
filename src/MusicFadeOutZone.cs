/*
 * Any 2D collider entering this trigger fades the game music out over _duration.
 */
using UnityEngine;

public class MusicFadeOutZone : MonoBehaviour
{
    [SerializeField] private float _duration;
    
    private void OnTriggerEnter2D(Collider2D col)
    {
        GameController.Instance.FadeMusicOut(_duration);
    }

}
