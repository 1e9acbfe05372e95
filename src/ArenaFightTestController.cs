/*
 * Holds a Player reference for the scene; its Start and Update are empty.
 */
using UnityEngine;

public class ArenaFightTestController : MonoBehaviour
{
    public Player Player;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
