/*
 * Sets the sibling exSpriteFont's text from GameString at Start.
 */
using UnityEngine;

public class EX2D_GameString : MonoBehaviour
{
    public string GameStringKey;

    // Use this for initialization
    void Start()
    {
        GetComponent<exSpriteFont>().text = GameString.GetString(GameStringKey);
    }
}
