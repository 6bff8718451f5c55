/*
 * A MonoBehaviour with one component field and one GameObject array, both serialized and tagged
 * AutoSet.
 */
using UnityEngine;

public class AutoAttachArrayTest : MonoBehaviour
{

    [SerializeField,AutoSet]
    AutoAttachTest testtest;
    [SerializeField,AutoSet(true)]
    GameObject[] zzz;

}
