/*
 * Holds two fixed atlas name strings as static readonly fields.
 */
using UnityEngine;

public class ConstantAtlasName {
    public static readonly string PLAYR_THUMB = "PlayerThumbnails";

    public static readonly string TALK_EVENT_THUMB = "TalkEventThumbnails";
}
