/*
 * Counts Update calls and plays the riseup sound once, on the sixtieth frame.
 */
using ToyBox;
using UnityEngine;

public class SeShine : MonoBehaviour
{
    int count;
    void Update()
    {
        count++;
        if (count == 60)
        {
            AudioManager.Instance.QuickPlaySe("riseup");
        }
    }
}
