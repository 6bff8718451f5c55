/*
 * A process-wide singleton that hands out character and gimmick resources by id from two list
 * assets. Both list fields start unset. GetLoadCommands builds one LoadCommand per list, and each
 * command's callback stores the list it obtained into the shared instance. The lookup methods and
 * UnloadResources read those fields, so the matching command must have completed before they are
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageObjectResourceProvider
{
    static readonly StageObjectResourceProvider instance = new StageObjectResourceProvider();
    const string CharacterResourceListPath = "resource/CharacterResourceList";
    const string MonsterGimmickResourceListPath = "resource/MonsterGimmickResourceList";

    CharacterResourceList characterResourceList;
    GimmickResourceList gimmickResourceList;

    private StageObjectResourceProvider()
    {
    }

    public static CharacterResource GetCharacterResource(int id)
    {
    	Debug.Log("[Tutorial]" + instance + "   " + instance.characterResourceList);
        var resource = instance.characterResourceList.GetResource(id);
        // A missing id is logged as an error, and null is still returned to the caller.
        if (resource == null)
        {
            Debug.LogError("Character Resource is not found!! [id = " + id + "]");
        }
        return resource;
    }

    public static CharacterResource GetCharacterResource(int id, int variation)
    {
        return instance.characterResourceList.GetResource(id, variation);
    }

    public static GimmickResource GetGimmickResource(int id)
    {
        return instance.gimmickResourceList.GetResource(id);
    }

    public LoadCommand CreateCharacterLoadCommand(int version)
    {
        return CreateLoadCommand<CharacterResourceList>(CharacterResourceListPath, version, resourceList =>
        {
            characterResourceList = resourceList;
        });
    }

    public LoadCommand CreateGimmickLoadCommand(int version)
    {
        return CreateLoadCommand<GimmickResourceList>(MonsterGimmickResourceListPath, version, resourceList =>
        {
            gimmickResourceList = resourceList;
        });
    }

    public LoadCommand CreateLoadCommand<T>(string name, int version, Action<T> onComplete) where T : UnityEngine.Object
    {
        return new LoadCommand(name, holder =>
        {
            T resourceList = null;
            // A null holder, or one whose Resource is not a T, falls back to the list stored under
            // Resources at the same path. For example, a failed fetch of
            // resource/CharacterResourceList loads the local copy. If that also yields null,
            // onComplete receives null.
            if (holder != null)
            {
                resourceList = holder.Resource as T;
            }
            if (resourceList == null)
            {
                resourceList = Resources.Load<T>(name);
            }
            onComplete(resourceList);
        }, version);
    }

    /// <summary>
    /// The commands are yielded lazily, so each enumeration builds new commands, and their
    /// callbacks overwrite the stored lists.
    /// </summary>
    public static IEnumerable<LoadCommand> GetLoadCommands(int characterVersion, int gimmickVersion)
    {
        yield return instance.CreateCharacterLoadCommand(characterVersion);
        yield return instance.CreateGimmickLoadCommand(gimmickVersion);
    }

    public static void UnloadResources()
    {
        instance.characterResourceList.ClearAll();
        instance.gimmickResourceList.ClearAll();
    }
}
