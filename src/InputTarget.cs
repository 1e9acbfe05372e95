/*
 * Receiver of edge-triggered input: each On call marks a signal starting, each Off call its
 * ending; NextGameFlag only has a request.
 */
using UnityEngine;

public abstract class InputTarget : MonoBehaviour
{
    public abstract void LeftOn();

    public abstract void LeftOff();

    public abstract void RightOn();

    public abstract void RightOff();

    public abstract void UpOn();

    public abstract void UpOff();

    public abstract void DownOn();

    public abstract void DownOff();

    public abstract void MovementActionOn();

    public abstract void MovementActionOff();

    public abstract void NextGameFlagRequested();

    public abstract void Fire1On();

    public abstract void Fire1Off();
}
