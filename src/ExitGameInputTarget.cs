/*
 * Input target that ignores every direction and flag request and quits the application when the
 * movement action or Fire1 is pressed. Application.Quit does nothing in the Unity editor, where
 * only the log line shows the press.
 */
using UnityEngine;

public class ExitGameInputTarget : InputTarget
{
    public override void LeftOn()
    {
    }

    public override void LeftOff()
    {
    }

    public override void RightOn()
    {
    }

    public override void RightOff()
    {
    }

    public override void UpOn()
    {
    }

    public override void UpOff()
    {
    }

    public override void DownOn()
    {
    }

    public override void DownOff()
    {
    }

    public override void MovementActionOn()
    {
        Debug.Log("Quit");
        Application.Quit();
    }

    public override void MovementActionOff()
    {
    }

    public override void NextGameFlagRequested()
    {
    }

    public override void Fire1On()
    {
        Debug.Log("Quit");
        Application.Quit();
    }

    public override void Fire1Off()
    {
    }
}
