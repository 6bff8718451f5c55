/*
 * Declares OnListItemDisplayed, a callback handed the list item GameObject.
 */
using UnityEngine;

public delegate void OnListItemDisplayed (GameObject ListItem);
