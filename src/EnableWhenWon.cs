/*
 * Activates the toEnable object when Eventz.OnWon fires, subscribing once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableWhenWon : MonoBehaviour {
    public GameObject                     toEnable;


    private void Start() {
        Eventz.OnWon.Observer += () => {
            toEnable.SetActive(true);
        };
    }
}
