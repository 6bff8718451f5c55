/*
 * Declares serialized GameObject fields whose AutoSet arguments vary: a bool, a search type, or
 * both.
 */
using UnityEngine;

public class AutoAttachTest : MonoBehaviour {
    [SerializeField,AutoSet(false)]
    GameObject test;

    [SerializeField,AutoSet(false)]
    GameObject parent;

    [SerializeField,AutoSet(AutoSetSearchType.Parent)]
    GameObject test5;

    [SerializeField, AutoSet(true)]
    GameObject test4;

    [SerializeField,AutoSet(AutoSetSearchType.SceneAll,true)]
    GameObject test3;

    /// <summary>
    /// AutoSet is listed before SerializeField here, the reverse of the other fields.
    /// </summary>
    [AutoSet(AutoSetSearchType.SceneAll,true),SerializeField]
    GameObject AutoAttacH;
}
