using System.Collections;
using UnityEngine;

// This could be made way more composite
public class GameOverSequence : NotifyDeathBehavior
{
    [SerializeField] private ShrineMouthOpen _shrine;
    // A wee bit delicate but these transforms control the positions and contents of the credit sequence -
    // it's a transform but there's a SpriteRenderer with the drabby crypt artwork and text
    [SerializeField] private Transform _creditSequence;
    [SerializeField] private Transform _creditSequenceCameraOne;
    [SerializeField] private Transform _creditSequenceCameraTwo;

    public override void EarlyNotify()
    {
        // make the Boss fall :D
        GameController.Instance.LetBossFall();
        // Stop playing theme music
        GameController.Instance.StopMusic();
        // Freeze the player
        GameController.Instance.Player.FinalFreeze();
    }

    /// <summary>
    /// This kicks off the ending sequence - not really in theme with the tight componenty stuff
    /// </summary>
    public override void NotifySubjectDeath()
    {
        GameController.Instance.Player.HideHealth();
        GameController.Instance.DisablePlayerCameraFollow();
        StartCoroutine(RunCreditSequence());
    }

    private IEnumerator RunCreditSequence()
    {
        // The waits use scaled time, so a slowed time scale stretches the whole sequence.
        yield return new WaitForSeconds(3);
        _creditSequence.gameObject.SetActive(true);
        
        var camera = Camera.main;
        var startPosition = camera.transform.position;
        // Lifts the camera 2 units before the pan, with z unchanged.
        var positionOne = startPosition + new Vector3(0, 2);
        
        // Move camera
        yield return CoroutineRunner.LerpTime(3, (percentDone) =>
        {
            camera.transform.position = Vector3.Lerp(startPosition, positionOne, percentDone);
        }, 0.01f);
        
        // The credits music starts between the two camera pans.
        GameController.Instance.PlayMusic(MusicIdentifiers.Credits);
        
        // more camera move
        yield return CoroutineRunner.LerpTime(3, (percentDone) =>
        {
            camera.transform.position = Vector3.Lerp(positionOne, _creditSequenceCameraOne.position, percentDone);
        }, 0.01f);
        
        // textttt
        yield return CoroutineRunner.LerpTime(7, (percentDone) =>
        {
            camera.transform.position = Vector3.Lerp(
                _creditSequenceCameraOne.position, 
                _creditSequenceCameraTwo.position, 
                percentDone);
        }, 0.01f);

        // credits screen
        var renderer = _creditSequence.GetComponentInChildren<SpriteRenderer>();
        var zeroColor = new Color(0, 0, 0, 0);
        var target = Color.white;
        
        yield return CoroutineRunner.LerpTime(3, 
            (percentDone) =>
            {
                renderer.color = Color.Lerp(zeroColor, target, percentDone);
        }, 0.02f);
        
        // open the mouth of the shrine
        _shrine.Die();
        
        // more timin
        yield return new WaitForSeconds(1);
        
        // any key, control now to change to exit game controller
        GameController.Instance.SetAnyKeyToExit();
    }
}
