/*
 * Has no behaviour: its only method, Start, has an empty body.
 */
using UnityEngine;

public class BackgroundPatternManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }
}
