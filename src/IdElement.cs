/*
 * Holds an integer id that AutoLocalizationI2 reads when its autoId flag is set.
 */
using UnityEngine;

public class IdElement : MonoBehaviour
{
    public int id = 0;
}
