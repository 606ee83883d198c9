/*
 * In Awake, instantiates the first entry of themes at the origin and publishes its Theme component
 * through the static theme field.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public GameObject menuTheme;
    public List<GameObject> themes;
    public static Theme theme;

    void Awake(){
        theme = Instantiate(themes[0], Vector3.zero, Quaternion.identity).GetComponent<Theme>();
    }
}
