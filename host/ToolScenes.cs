// The start: the developer tools' scenes, which no scene of the game's table loads: the model
// viewer (the viewer, its skeleton with the character generator, the orbiting camera) and the stage
// editor (its root and systems). `dotnet run --project host -- ModelViewer` or `-- StageEditor`
// opens one; the viewer shows the models it kept from its last run, else its default; its models are
// described by the UI's prefab rules.
using UnityEngine;

public static class ToolScenes
{
	public static void ModelViewer()
	{
		UIPrefabs.Register();
		SceneBuilder.Add("ResourceManager", "ResourceManager");
		SceneBuilder.AddEngine<Camera>("Camera").tag = "MainCamera";
		SceneBuilder.Add("Camera", "SSB_OrbitCameraController");
		// The generator's skeleton prefab carries the animator the viewer's motions play on.
		GameObject skeleton = null;
		Placeholder.Assets(() => skeleton = new GameObject("Skeleton").AddComponent<Animator>().gameObject);
		SceneBuilder.Add("Skeleton", "CharacterGenerator", "m_SkeletonPrefab", skeleton);
		SceneBuilder.Add("Skeleton", "WeaponControl");
		SceneBuilder.Add("ModelViewer", "SSB_ModelViewer", "skeleton", SceneBuilder.Add("Skeleton", "SSB_PlayerSkeleton"));
	}

	public static void StageEditor()
	{
		SceneBuilder.Add("StageEditor", "StageEditorSystems");
		SceneBuilder.Add("StageEditor/Root", "Stageeditor_Root");
	}
}
