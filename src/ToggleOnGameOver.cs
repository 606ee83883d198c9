/*
 * Hides the assigned object and makes the assigned button non-interactable when Eventz.OnWon or
 * OnLost fires, and restores both on OnUndo. Either target may be left unassigned.
 */
using UnityEngine;

public class ToggleOnGameOver : MonoBehaviour
{
    public GameObject goToDisable;
    public UnityEngine.UI.Button btnToDisable;

	void Start ()
    {
        Eventz.OnWon.Observer += Disable;
        Eventz.OnLost.Observer += Disable;
        Eventz.OnUndo += Enable;
	}
	
    void Disable(){
        if (goToDisable){
            goToDisable.SetActive(false);
        }

        if (btnToDisable){
            btnToDisable.interactable = false;
        }
    }

    void Enable(){
        if (goToDisable){
            goToDisable.SetActive(true);
        }

        if (btnToDisable){
            btnToDisable.interactable = true;
        }
    }
}
