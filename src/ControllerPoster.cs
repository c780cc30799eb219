/*
 * While gazed, marks the poster active and sets the level to swap to, every frame.
 */
using UnityEngine;

public class ControllerPoster : ControllerCard {

    [SerializeField]
    private string m_levelToActivate;


    protected override void _Activate(){
        base._Activate();
        m_gameManager.VRInterface.SetSwapLevel(m_levelToActivate);
    }
}
