/*
 * Keeps a static, shuffled order of the five stone types 0 to 4 in types, which other code reads.
 * Awake builds the first order. Shift+S builds a new one and raises OnChangeColor.
 * ChangeStoneColors picks an order in which every slot changes its type, then raises
 * OnChangeStoneColor.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoneColorPicker : MonoBehaviour
{
    // [0 - 4]: mapping of color to type
    public static List<int> types;

    void Awake(){
        List<int> all = new List<int>();
        all.Add(0);
        all.Add(1);
        all.Add(2);
        all.Add(3);
        all.Add(4);
        types = Util.Shuffle(all);
    }

    void Update(){
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S)){
            List<int> all = new List<int>();
            all.Add(0);
            all.Add(1);
            all.Add(2);
            all.Add(3);
            all.Add(4);
            types = Util.Shuffle(all);
            Eventz.OnChangeColor.Emit();
            print("hier");
        }
    }

    public void ChangeStoneColors(){
        List<int> others = Util.Shuffle(types);
        // reshuffle while a representative equals an original representative
        while (others[0] == types[0] || others[1] == types[1] || others[2] == types[2] || others[3] == types[3] || others[4] == types[4]){
            others = Util.Shuffle(types);
        }
        types = others;
        Eventz.OnChangeStoneColor.Emit();
    }
}
